/*
 * Gives the Excel chart reader and writer the legend, axis-title and styling details of a Spread
 * chart, converting FarPoint chart lines, fills, gradients and markers into Excel-side BorderLine,
 * FillInfo, Pattern, ShadingStyle and MarkerType values. Public ExcelGet* methods resolve a chart
 * with GetSpreadChart and then find its legend through the plot area chosen by the shared
 * PlotAreaIndex, so that index must be set before legend queries. The FindActive* helpers choose a
 * plot area by type priority and store it in the shared plotArea field. Warnings go to the shared
 * warnings collection when one exists. SetChartData stores name and calculation context, and it
 * only matches sheet names correctly if ExcelSetSheetNames ran first.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Drawing;
using FarPoint.Win.Chart;
using FarPoint.Excel;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread;
using PlotArea = FarPoint.Win.Chart.PlotArea;
using Line = FarPoint.Win.Chart.Line;
using Fill = FarPoint.Win.Chart.Fill;

internal partial class ExcelChartHandler : JalneFenChartReader2, JalneFenChartReader, JalneFenChartWriter2, JalneFenChartWriter, JalneFenChartWriter6, JalneFenChartWriter5, JalneFenChartWriter4, JalneFenChartReader4, JalneFenChartReader3, JalneFenChartReader7, JalneFenChartReader8, JalneFenChartReader9, JalneFenChartReader6, JalneFenChartWriter7, JalneFenChartReaderSetting, JalneFenChartWriterSupportCustomNames, JalneFenChartDesingTime
{
    #region Methods
    #region Read Axis


    /// <summary>
    /// Reads only text, font, color and visibility. The direction and rotation filled in by the
    /// detailed reader go into locals that are thrown away.
    /// </summary>
    void ReadIndexAxisTitle(RadarIndexAxis a, ref string b, ref Font c, ref Color d, ref bool e)
    {
        TextVerticalType f = default(TextVerticalType);
        int g = 0;

        ReadIndexAxisTitleDetails(a, ref b, ref c, ref d, ref e, ref f, ref g);
    }
    /// <summary>
    /// When the axis is null, every ref argument keeps whatever value the caller passed in. The
    /// font is copied through CloneFont rather than shared, and DefaultFont is used when the axis
    /// has none; CloneFont can still return null for a font with no name or a non-positive size.
    /// </summary>
    void ReadIndexAxisTitleDetails(RadarIndexAxis a, ref string b, ref Font c, ref Color d, ref bool e, ref TextVerticalType f, ref int g)
    {
        if (a != null)
        {
            b = a.Title;
            c = a.TitleTextFont == null ? DefaultFont : CloneFont(a.TitleTextFont);
            d = this.GetFillColor(a.TitleTextFill);
            e = a.TitleVisible;
            f = this.ToTextVerticalType(a.TitleTextDirection);
            g = a.TitleRotationAngle;
        }
    }
    /// <summary>
    /// Same pattern as the radar index axis: the text direction and rotation angle from the
    /// detailed reader are dropped.
    /// </summary>
    void ReadValueAxisTitle(RadarValueAxis a, ref string b, ref Font c, ref Color d, ref bool e)
    {
        TextVerticalType f = default(TextVerticalType);
        int g = 0;

        this.ReadValueAxisTitleDetails(a, ref b, ref c, ref d, ref e, ref f, ref g);
    }
    /// <summary>
    /// Mirrors ReadIndexAxisTitleDetails for the radar value axis. A null axis leaves all ref
    /// values unchanged.
    /// </summary>
    void ReadValueAxisTitleDetails(RadarValueAxis a, ref string b, ref Font c, ref Color d, ref bool e, ref TextVerticalType f, ref int g)
    {
        if (a != null)
        {
            b = a.Title;
            c = a.TitleTextFont == null ? DefaultFont : CloneFont(a.TitleTextFont);
            d = this.GetFillColor(a.TitleTextFill);
            e = a.TitleVisible;
            f = this.ToTextVerticalType(a.TitleTextDirection);
            g = a.TitleRotationAngle;
        }
    }
    #endregion Read Axis

    #region Read Legend

    /// <summary>
    /// Reports whether any legend area is tied to a series of the plot area at PlotAreaIndex, not
    /// merely whether the chart has legend areas at all.
    /// </summary>
    public bool ExcelGetLegend(short a, int b)
    {
        SpreadChart c = this.GetSpreadChart(a, b);

        if (this.FindLegendArea(c) != null)
        {
            return true;
        }

        return false;
    }
    /// <summary>
    /// Returns true even when no legend is found; callers then get a null font and Color.Empty. The
    /// text color is read through GetFillColor, so a missing fill gives black and NoFill gives
    /// white.
    /// </summary>
    public bool ExcelGetLegendFont(short a, int b, out Font c, out Color d)
    {
        c = null;
        d = Color.Empty;

        SpreadChart e = this.GetSpreadChart(a, b);
        LegendArea f = this.FindLegendArea(e);

        if (f != null)
        {
            c = f.TextFont == null ? DefaultLegendFont : CloneFont(f.TextFont);

            // Only logs a warning for sizes above 4000; the oversized font is still returned.
            if (c != null && c.Size > 4000 && this.warnings != null)
            {
                this.warnings.AddWarning("The Size of Font is too large in Legend", ExcelWarningCode.InvalidData);
            }

            d = this.GetFillColor(f.TextFill);
        }

        return true;
    }
    /// <summary>
    /// Position and size are produced only when the legend has a manual layout or the exporter's
    /// ExportMode is 0; otherwise both stay zero and the method still returns true.
    /// </summary>
    public bool ExcelGetLegendPosition(short a, int b, out PointF c, out SizeF d)
    {
        c = new PointF();
        d = new SizeF();

        SpreadChart e = this.GetSpreadChart(a, b);
        int f;
        LegendArea g = this.FindLegendAreaWithIndex(e, out f);
        var h = this.biffWriter as SpreadExcelExporter;

        if (g != null && (g.ManualLayout || (h != null && h.ExportMode == 0)))
        {
            d = GetLegendSize(e, f);
            // Widens the measured legend by 20 percent, so a measured width of 0.25 becomes 0.3.
            // The alignment offset below uses this widened width.
            d = new SizeF(d.Width * 1.2f, d.Height);

            PointF i = g.Location;

            // Location is treated as an anchor that the alignment moves back by part of the size.
            // Example: location (0.8, 0.4), size (0.1, 0.2), AlignmentX 1 and AlignmentY 0.5 give
            // (0.8 - 0.1, 0.4 - 0.1) = (0.7, 0.3).
            if (g.AlignmentX == 0 && g.AlignmentY == 0)
            {
                c = i;
            }
            else
            {
                float j = i.X - d.Width * g.AlignmentX;
                float k = i.Y - d.Height * g.AlignmentY;

                c = new PointF(j, k);
            }

            // Negative coordinates are clamped to 0 before the upper-edge checks run.
            c = new PointF(Math.Max(0f, c.X), Math.Max(0f, c.Y));

            // An X at or beyond 1 is moved so the right edge sits at 0.98: with width 0.3, X
            // becomes 0.68.
            if (c.X >= 1f)
            {
                c.X = 0.98f - d.Width;
            }

            // A Y at or beyond 1 centers the legend on 0.5: with height 0.2, Y becomes 0.4.
            if (c.Y >= 1f)
            {
                c.Y = 0.5f - d.Height * 0.5f;
            }

            // A hidden chart whose width or height is exactly 1 reports an empty legend size,
            // while the position computed above is kept.
            if (!e.Visible)
            {
                if (e.Width == 1 || e.Height == 1)
                {
                    d = SizeF.Empty;
                }
            }

        }

        return true;
    }

    /// <summary>
    /// Returns a zero size when no legend area matches the current plot area; otherwise the size
    /// comes from rendering the layout in MeasureLegendSize.
    /// </summary>
    public bool ExcelGetLegendSizeInPoint(short a, int b, out Size c)
    {
        c = new Size();
        SpreadChart e = this.GetSpreadChart(a, b);
        int f;
        LegendArea g = this.FindLegendAreaWithIndex(e, out f);

        if (g != null)
        {
            c = this.MeasureLegendSize(e, f);
        }

        return true;
    }

    /// <summary>
    /// Builds a throwaway 1x1 bitmap only to get a Graphics object. The legend rectangle is then
    /// computed by the 2D or 3D renderer chosen by the chart's ViewType, using the chart's location
    /// and size as bounds. Both sides are scaled by 0.75 and rounded, so a 200 x 45 rectangle
    /// becomes 150 x 34 (33.75 rounds to 34). A null chart gives a zero size.
    /// </summary>
    private Size MeasureLegendSize(SpreadChart a, int b)
    {
        Size c = new Size();

        if (a != null)
        {
            RectangleF e = new RectangleF(a.Location, a.Size);


            Bitmap f = new Bitmap(1, 1);
            Graphics g = Graphics.FromImage(f);

            if (a.ViewType == ChartViewType.View2D)
            {
                Chart2DRenderer h = new Chart2DRenderer();
                RectangleF i = h.GetLegendAreaRectangle(g, e, a.Model, b);
                c.Width = (int)Math.Round(i.Width * 0.75f);
                c.Height = (int)Math.Round(i.Height * 0.75f);
            }
            else
            {
                Chart3DRenderer j = new Chart3DRenderer();
                RectangleF h = j.GetLegendAreaRectangle(g, e, a.Model, b);
                c.Width = (int)Math.Round(h.Width * 0.75f);
                c.Height = (int)Math.Round(h.Height * 0.75f);
            }
            f.Dispose();
            g.Dispose();
        }

        return c;
    }
    /// <summary>
    /// The out flag is always set to false here. The border is null unless the legend has a line
    /// that ConvertLineToBorder recognizes.
    /// </summary>
    public bool ExcelGetLegendBorder(short a, int b, out BorderLine c, out bool d)
    {
        c = null;
        d = false;
        SpreadChart e = this.GetSpreadChart(a, b);
        LegendArea f = this.FindLegendArea(e);

        if (f.Border != null)
        {
            this.ConvertLineToBorder(f.Border, out c);
        }

        return true;
    }
    /// <summary>
    /// The fill info stays null when the legend has no fill or has an image fill, because
    /// ConvertFillToInfo returns null for both.
    /// </summary>
    public bool ExcelGetLegendArea(short a, int b, out FillInfo c)
    {
        c = null;

        SpreadChart e = this.GetSpreadChart(a, b);
        LegendArea f = this.FindLegendArea(e);

        if (f.Fill != null)
        {
            this.ConvertFillToInfo(f.Fill, out c);
        }

        return true;
    }
    /// <summary>
    /// Walks the legend areas in collection order and returns the first one whose LegendAreaId
    /// matches the id of any series in the plot area at PlotAreaIndex. A PlotAreaIndex of -1 or one
    /// past the end of PlotAreas, an empty legend collection, or a null chart or model all return
    /// null.
    /// </summary>
    private LegendArea FindLegendArea(SpreadChart a)
    {
        if (a != null)
        {
            if (a.Model != null)
            {
                if (a.Model.LegendAreas != null)
                {
                    if (a.Model.LegendAreas.Count > 0)
                    {
                        if (this.PlotAreaIndex != -1)
                        {
                            if (this.PlotAreaIndex < a.Model.PlotAreas.Count)
                            {
                                PlotArea b = a.Model.PlotAreas[this.PlotAreaIndex];

                                if (b != null)
                                {
                                    for (int c = 0; c < a.Model.LegendAreas.Count; c++)
                                    {
                                        LegendArea e = a.Model.LegendAreas[c];

                                        foreach (FarPoint.Win.Chart.Series f in b.Series)
                                        {
                                            if (f.LegendAreaId == e.LegendAreaId)
                                            {
                                                return e;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        return null;
    }
    /// <summary>
    /// Same search as FindLegendArea, also giving the position of the match in LegendAreas. On a
    /// miss the index is 0, the same as a match at position 0, so callers have to check the
    /// returned area for null.
    /// </summary>
    private LegendArea FindLegendAreaWithIndex(SpreadChart a, out int b)
    {
        b = 0;

        if (a != null)
        {
            if (a.Model != null)
            {
                if (a.Model.LegendAreas != null)
                {
                    if (a.Model.LegendAreas.Count > 0)
                    {
                        if (this.PlotAreaIndex != -1)
                        {
                            if (this.PlotAreaIndex < a.Model.PlotAreas.Count)
                            {
                                PlotArea c = a.Model.PlotAreas[this.PlotAreaIndex];

                                if (c != null)
                                {
                                    for (int e = 0; e < a.Model.LegendAreas.Count; e++)
                                    {
                                        LegendArea f = a.Model.LegendAreas[e];

                                        foreach (FarPoint.Win.Chart.Series g in c.Series)
                                        {
                                            if (g.LegendAreaId == f.LegendAreaId)
                                            {
                                                b = e;
                                                return f;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        return null;
    }
    #endregion Read Legend

    #region Write Legend

    /// <summary>
    /// With a Spread control the sheet index selects the sheet. Without one the sheet index is
    /// ignored and the chart is taken from ActiveSheet.
    /// </summary>
    SpreadChart GetSpreadChart(short a, int b)
    {
        SpreadChart c = null;

        if (this.Spread != null)
        {
            c = this.Spread.Sheets[a].Charts[b];
        }
        else
        {
            c = this.ActiveSheet.Charts[b];
        }

        return c;
    }
    /// <summary>
    /// When the flag is set and the line is null, the border becomes an explicit LineStyle.None
    /// instead of null. The result is null only when both border and fill convert to null, so a
    /// Pattern always carries at least one of them.
    /// </summary>
    Pattern BuildPattern(bool a, Line b, Fill c)
    {
        Pattern e = null;
        BorderLine f = this.BuildBorderLine(a, b);
        FillInfo g = this.ConvertFill(c);

        if (f != null || g != null)
        {
            e = new Pattern();
            e.Border = f;
            e.Fill = g;
        }

        return e;
    }
    /// <summary>
    /// A set flag with a null line gives a BorderLine styled None; any other case goes through
    /// ConvertLineToBorder, which returns null for a null or unrecognized line.
    /// </summary>
    BorderLine BuildBorderLine(bool a, Line b)
    {
        BorderLine c = null;

        if (a && b == null)
        {
            c = new BorderLine();
            c.Style = LineStyle.None;
        }
        else
        {
            this.ConvertLineToBorder(b, out c);
        }

        return c;
    }
    /// <summary>
    /// Unlike BuildPattern there is no flag here, so a null line gives a null border instead of an
    /// explicit None border.
    /// </summary>
    Pattern BuildPatternFromLine(Line a, Fill b)
    {
        Pattern c = null;
        BorderLine e = this.ConvertLine(a);
        FillInfo f = this.ConvertFill(b);

        if (e != null || f != null)
        {
            c = new Pattern();
            c.Border = e;
            c.Fill = f;
        }

        return c;
    }
    BorderLine ConvertLine(Line a)
    {
        BorderLine b = null;
        this.ConvertLineToBorder(a, out b);
        return b;
    }
    /// <summary>
    /// EnhancedSolidLine is tested before SolidLine, so a line matching it gets the full mapping of
    /// compound, cap, arrow, join and dash settings. Any enum value not listed in a switch leaves
    /// the BorderLine default for that property. Line types other than the three tested, and null,
    /// give a null border.
    /// </summary>
    void ConvertLineToBorder(Line a, out BorderLine b)
    {
        b = null;

        if (a != null && a is EnhancedSolidLine)
        {
            b = new BorderLine();
            EnhancedSolidLine c = a as EnhancedSolidLine;

            b.LineColor = c.Color;
            b.Width = c.Width;

            switch (c.CompoundType)
            {
                case CompoundType.Simple:
                    b.CompoundType = LineCompoundType.sng;
                    break;
                case CompoundType.Double:
                    b.CompoundType = LineCompoundType.dbl;
                    break;
                case CompoundType.ThickThin:
                    b.CompoundType = LineCompoundType.thickThin;
                    break;
                case CompoundType.ThinThick:
                    b.CompoundType = LineCompoundType.thinThick;
                    break;
                case CompoundType.Triple:
                    b.CompoundType = LineCompoundType.tri;
                    break;
            }

            switch (c.CapType)
            {
                case CapType.Round:
                    b.CapType = LineCapType.rnd;
                    break;
                case CapType.Flat:
                    b.CapType = LineCapType.flat;
                    break;
                case CapType.Square:
                    b.CapType = LineCapType.sq;
                    break;
            }

            switch (c.BeginArrowType)
            {
                case ArrowType.NoArrow:
                    b.StartArrowType = LineStartEndType.none;
                    break;
                case ArrowType.OpenArrow:
                    b.StartArrowType = LineStartEndType.arrow;
                    break;
                case ArrowType.DiamondArrow:
                    b.StartArrowType = LineStartEndType.diamond;
                    break;
                case ArrowType.Arrow:
                    b.StartArrowType = LineStartEndType.triangle;
                    break;
                case ArrowType.StealthArrow:
                    b.StartArrowType = LineStartEndType.stealth;
                    break;
                case ArrowType.OvalArrow:
                    b.StartArrowType = LineStartEndType.oval;
                    break;
            }

            // Arrow sizes are copied as they are, whether or not the arrow type was mapped.
            b.StartArrowSize = c.BeginArrowSize;

            switch (c.EndArrowType)
            {
                case ArrowType.NoArrow:
                    b.EndArrowType = LineStartEndType.none;
                    break;
                case ArrowType.OpenArrow:
                    b.EndArrowType = LineStartEndType.arrow;
                    break;
                case ArrowType.DiamondArrow:
                    b.EndArrowType = LineStartEndType.diamond;
                    break;
                case ArrowType.Arrow:
                    b.EndArrowType = LineStartEndType.triangle;
                    break;
                case ArrowType.StealthArrow:
                    b.EndArrowType = LineStartEndType.stealth;
                    break;
                case ArrowType.OvalArrow:
                    b.EndArrowType = LineStartEndType.oval;
                    break;
            }

            b.EndArrowSize = c.EndArrowSize;

            switch (c.JoinType)
            {
                case JoinType.Bevel:
                    b.JoinType = LineJoinType.Bevel;
                    break;
                case JoinType.Miter:
                    b.JoinType = LineJoinType.Miter;
                    break;
                case JoinType.Round:
                    b.JoinType = LineJoinType.rnd;
                    break;
            }

            // The dash mapping is not by name for every case: RoundDot maps to sysDot and Dot maps
            // to sysDash.
            switch (c.DashType)
            {
                case DashType.DashDot:
                    b.DashType = LineDashType.dashDot;
                    break;
                case DashType.LgDashDotDot:
                    b.DashType = LineDashType.lgDashDotDot;
                    break;
                case DashType.Dash:
                    b.DashType = LineDashType.dash;
                    break;
                case DashType.RoundDot:
                    b.DashType = LineDashType.sysDot;
                    break;
                case DashType.LgDash:
                    b.DashType = LineDashType.lgDash;
                    break;
                case DashType.LgDashDot:
                    b.DashType = LineDashType.lgDashDot;
                    break;
                case DashType.Solid:
                    b.DashType = LineDashType.solid;
                    break;
                case DashType.Dot:
                    b.DashType = LineDashType.sysDash;
                    break;
            }
        }
        else if (a != null && a is SolidLine)
        {
            b = new BorderLine();
            b.LineColor = ((SolidLine)a).Color;
            b.Width = ((SolidLine)a).Width;
        }
        else if (a != null && a is NoLine)
        {
            b = new BorderLine();
            b.Style = LineStyle.None;
            b.Width = -1f;
        }
    }
    FillInfo ConvertFill(Fill a)
    {
        FillInfo b = null;
        this.ConvertFillToInfo(a, out b);
        return b;
    }
    /// <summary>
    /// Any non-null fill first gets an empty FillInfo, so a fill type that matches none of the
    /// branches (for example NoFill) returns a FillInfo with no colors set. ImageFill is the one
    /// fill that is turned back into null.
    /// </summary>
    void ConvertFillToInfo(Fill a, out FillInfo b)
    {
        b = null;

        if (a != null)
        {
            b = new FillInfo();

            if (a is SolidFill)
            {
                b.ForeColor = ((SolidFill)a).Color;
            }
            else if (a is GradientFill)
            {
                // Color0 becomes the fore color and Color1 the back color, and the gradient
                // direction is mapped separately.
                b.ForeColor = ((GradientFill)a).Color0;
                b.BackColor = ((GradientFill)a).Color1;
                b.ShadingStyle = this.ConvertGradientStyle(((GradientFill)a).Style);
            }
            else if (a is ImageFill)
            {
                b = null;
            }
        }
    }
    /// <summary>
    /// Forward diagonal maps to DiagonalDown and backward diagonal to DiagonalUp. Any other
    /// gradient style, including styles not listed, gives ShadingStyle.None.
    /// </summary>
    ShadingStyle ConvertGradientStyle(GradientStyle a)
    {
        switch (a)
        {
            case GradientStyle.Horizontal:
                return ShadingStyle.Horizontal;
            case GradientStyle.Vertical:
                return ShadingStyle.Vertical;
            case GradientStyle.ForwardDiagonal:
                return ShadingStyle.DiagonalDown;
            case GradientStyle.BackwardDiagonal:
                return ShadingStyle.DiagonalUp;
            default:
                return ShadingStyle.None;
        }
    }
    #endregion Write Legend

    #region Common

    /// <summary>
    /// Returns -1 for a null or empty collection but 0 when no area has series. Areas with at least
    /// one series are counted, except that all pie areas together count as one. Example: two pie
    /// areas with series plus one Y area with series give 2.
    /// </summary>
    int CountPlotAreasWithSeries(PlotAreaCollection a)
    {
        if (a == null || a.Count == 0)
        {
            return -1;
        }

        bool b = false;
        int c = 0;

        foreach (PlotArea f in a)
        {
            if (f != null)
            {
                if (f.Series != null && f.Series.Count > 0)
                {
                    if (f is PiePlotArea)
                    {
                        if (!b)
                        {
                            b = true;
                            c++;
                        }
                    }
                    else
                    {
                        c++;
                    }
                }
            }
        }

        return c;
    }
    /// <summary>
    /// Tries plot area types in a fixed priority (Y, XY, XYZ, pie, radar) and returns the first
    /// found with series. As a side effect the choice is stored in the shared plotArea field; when
    /// nothing matches the field is left as it was.
    /// </summary>
    PlotArea FindActivePlotArea(PlotAreaCollection a)
    {
        YPlotArea b = this.FindYPlotArea(a);

        if (b != null && b.Series != null && b.Series.Count > 0)
        {
            this.plotArea = b;
            return b;
        }

        XYPlotArea c = this.FindXYPlotArea(a);

        if (c != null && c.Series != null && c.Series.Count > 0)
        {
            this.plotArea = c;
            return c;
        }

        XYZPlotArea e = this.FindXYZPlotArea(a);

        if (e != null && e.Series != null && e.Series.Count > 0)
        {
            this.plotArea = e;
            return e;
        }

        PiePlotArea f = this.FindPiePlotArea(a);

        if (f != null && f.Series != null && f.Series.Count > 0)
        {
            this.plotArea = f;
            return f;
        }

        RadarPlotArea g = this.FindRadarPlotArea(a);

        if (g != null && g.Series != null && g.Series.Count > 0)
        {
            this.plotArea = g;
            return g;
        }

        return null;
    }
    /// <summary>
    /// Same as FindActivePlotArea but limited to the Y, XY and XYZ kinds; pie and radar areas are
    /// never chosen.
    /// </summary>
    PlotArea FindActiveXyPlotArea(PlotAreaCollection a)
    {
        YPlotArea b = this.FindYPlotArea(a);

        if (b != null && b.Series != null && b.Series.Count > 0)
        {
            this.plotArea = b;
            return b;
        }

        XYPlotArea c = this.FindXYPlotArea(a);

        if (c != null && c.Series != null && c.Series.Count > 0)
        {
            this.plotArea = c;
            return c;
        }

        XYZPlotArea e = this.FindXYZPlotArea(a);

        if (e != null && e.Series != null && e.Series.Count > 0)
        {
            this.plotArea = e;
            return e;
        }

        return null;
    }
    /// <summary>
    /// Considers radar areas only and, like the other FindActive methods, stores any match in
    /// plotArea.
    /// </summary>
    PlotArea FindActiveRadarPlotArea(PlotAreaCollection a)
    {
        RadarPlotArea b = this.FindRadarPlotArea(a);

        if (b != null && b.Series != null && b.Series.Count > 0)
        {
            this.plotArea = b;
            return b;
        }

        return null;
    }
    /// <summary>
    /// Returns the first area in collection order that is a YPlotArea with at least one series;
    /// areas without series are skipped, not returned.
    /// </summary>
    YPlotArea FindYPlotArea(PlotAreaCollection a)
    {
        if (a == null || a.Count == 0)
        {
            return null;
        }

        YPlotArea b = null;

        foreach (PlotArea e in a)
        {
            if (e is YPlotArea && e.Series != null && e.Series.Count > 0)
            {
                b = e as YPlotArea;
                break;
            }
        }

        return b;
    }
    /// <summary>
    /// First XYPlotArea that has series, or null for a null or empty collection or when none
    /// qualifies.
    /// </summary>
    XYPlotArea FindXYPlotArea(PlotAreaCollection a)
    {
        if (a == null || a.Count == 0)
        {
            return null;
        }

        XYPlotArea b = null;

        foreach (PlotArea e in a)
        {
            if (e is XYPlotArea && e.Series != null && e.Series.Count > 0)
            {
                b = e as XYPlotArea;
                break;
            }
        }

        return b;
    }
    /// <summary>
    /// First XYZPlotArea that has series, or null.
    /// </summary>
    XYZPlotArea FindXYZPlotArea(PlotAreaCollection a)
    {
        if (a == null || a.Count == 0)
        {
            return null;
        }

        XYZPlotArea b = null;

        foreach (PlotArea e in a)
        {
            if (e is XYZPlotArea && e.Series != null && e.Series.Count > 0)
            {
                b = e as XYZPlotArea;
                break;
            }
        }

        return b;
    }
    /// <summary>
    /// First PiePlotArea that has series, or null.
    /// </summary>
    PiePlotArea FindPiePlotArea(PlotAreaCollection a)
    {
        if (a == null || a.Count == 0)
        {
            return null;
        }

        PiePlotArea b = null;

        foreach (PlotArea e in a)
        {
            if (e is PiePlotArea && e.Series != null && e.Series.Count > 0)
            {
                b = e as PiePlotArea;
                break;
            }
        }

        return b;
    }
    /// <summary>
    /// First RadarPlotArea that has series, or null.
    /// </summary>
    RadarPlotArea FindRadarPlotArea(PlotAreaCollection a)
    {
        if (a == null || a.Count == 0)
        {
            return null;
        }

        RadarPlotArea b = null;

        foreach (PlotArea e in a)
        {
            if (e is RadarPlotArea && e.Series != null && e.Series.Count > 0)
            {
                b = e as RadarPlotArea;
                break;
            }
        }

        return b;
    }
    /// <summary>
    /// Reduces a fill to one color: null and unknown fill types give black, NoFill gives white, and
    /// a gradient gives its first color.
    /// </summary>
    Color GetFillColor(Fill a)
    {
        if (a == null)
        {
            return Color.Black;
        }
        else if (a is NoFill)
        {
            return Color.White;
        }
        else if (a is SolidFill)
        {
            return ((SolidFill)a).Color;
        }
        else if (a is GradientFill)
        {
            return ((GradientFill)a).Color0;
        }

        return Color.Black;
    }
    /// <summary>
    /// Markers that are neither NoMarker nor BuiltinMarker, including null, give AutoMarker with
    /// size 0. Built-in sizes are rounded with Math.Round's default to-even rule, so 2.5 becomes 2
    /// and 3.5 becomes 4.
    /// </summary>
    MarkerType ConvertMarker(FarPoint.Win.Chart.Marker a, out int b)
    {
        b = 0;
        MarkerType c = MarkerType.AutoMarker;

        if (a is NoMarker)
        {
            c = MarkerType.None;
        }
        else if (a is BuiltinMarker)
        {
            BuiltinMarker e = a as BuiltinMarker;
            b = (int)Math.Round(e.Size);
            c = ConvertMarkerShape(e.Shape);

            // A star shape, which maps to Square_Asterisk, is raised to at least size 2: a marker
            // of size 1.4 rounds to 1 and is reported as 2.
            if (c == MarkerType.Square_Asterisk)
            {
                b = Math.Max(b, 2);
            }
        }

        return c;
    }
    /// <summary>
    /// Shapes not listed fall back to Square.
    /// </summary>
    MarkerType ConvertMarkerShape(MarkerShape a)
    {
        switch (a)
        {
            case MarkerShape.Circle:
                return MarkerType.Circular;
            case MarkerShape.Diamond:
                return MarkerType.Diamond_shaped;
            case MarkerShape.Square:
                return MarkerType.Square;
            case MarkerShape.Star:
                return MarkerType.Square_Asterisk;
            case MarkerShape.Plus:
                return MarkerType.Square_PlusSign;
            case MarkerShape.Triangle:
                return MarkerType.Triangular;
            case MarkerShape.X:
                return MarkerType.Square_X;
            case MarkerShape.Dash:
                return MarkerType.ShortBar;
            default:
                return MarkerType.Square;
        }
    }

    #endregion Common

    #region Common
    /// <summary>
    /// Builds a new font instead of returning the original. Bold, italic, underline and strikeout
    /// are carried over, the unit is fixed to points, the character set byte is 1, and the family
    /// name is taken in the current culture. A font with a null name or a non-positive size gives
    /// null.
    /// </summary>
    Font CloneFont(Font a)
    {
        Font b = null;
        FontStyle c = (a.Bold ? FontStyle.Bold : FontStyle.Regular) | (a.Italic ? FontStyle.Italic : FontStyle.Regular) | (a.Underline ? FontStyle.Underline : FontStyle.Regular) | (a.Strikeout ? FontStyle.Strikeout : FontStyle.Regular);

        if (a.Name != null && a.Size > 0)
        {
            b = new Font(a.FontFamily.GetName(System.Globalization.CultureInfo.CurrentCulture.LCID), a.Size, c, GraphicsUnit.Point, 1);
        }

        return b;
    }

    /// <summary>
    /// A chart index of -1 is first resolved from the chart name on the given sheet. When the first
    /// flag is set, a warning is added only if none already exists for the same chart name, sheet
    /// and index, whatever its text; otherwise the warning is added without checking.
    /// </summary>
    public void AddChartWarningIfMissing(bool a, string b, string c, int d, int e)
    {
        if (this.warnings != null)
        {
            if (e == -1)
            {
                e = ExcelGetChartIndex((short)d, c);
            }

            if (a)
            {
                bool f = false;

                for (int g = 0; g < this.warnings.WarningList.Count; g++)
                {
                    ExcelWarning i = this.warnings.WarningList[g] as ExcelWarning;

                    if (i != null && i.ChartName.Equals(c) && i.Sheet == d && i.ChartIndex == e)
                    {
                        f = true;
                        break;
                    }
                }

                if (!f)
                {
                    this.AddWarning(b, ExcelWarningCode.InvalidData, c, d, e);
                }
            }
            else
            {
                this.AddWarning(b, ExcelWarningCode.InvalidData, c, d, e);
            }
        }
    }

    /// <summary>
    /// A missing chart name is replaced by "Chart " plus the chart index, so index 3 gives "Chart
    /// 3". The flag chooses the message: combined chart types when true, an unsupported chart type
    /// when false.
    /// </summary>
    public void AddImportChartWaring(bool a, string b, int c, int d)
    {
        if (this.warnings != null)
        {
            if (string.IsNullOrEmpty(b))
            {
                b = string.Format("Chart {0}", d);
            }
            string e = a ? Resources.GetString("ImportNotSupportCombineChartType") : Resources.GetString("SpreadNotSupportChartType");
            this.AddWarning(e, ExcelWarningCode.General, b, c, d);
        }
    }

    /// <summary>
    /// Does nothing when no warnings collection is attached, so callers need not check it
    /// themselves.
    /// </summary>
    void AddWarning(string a, ExcelWarningCode b, string c, int d, int e)
    {
        if (this.warnings != null)
        {
            this.warnings.AddWarning(a, b, c, d, e);
        }
    }
    /// <summary>
    /// Keeps the caller's list itself, so later changes to that list are seen when SetChartData
    /// matches sheet names.
    /// </summary>
    public bool ExcelSetSheetNames(List<string> a)
    {
        this.SheetNames = a;
        return true;
    }
    /// <summary>
    /// When Spread is set and both sheet indexes are -1, the second list becomes ExternalNames
    /// unchanged. Otherwise, with a target sheet and a non-null first list, ExternalNames is
    /// rebuilt with one entry per sheet index: the sheet's DataModel where SheetNames at that index
    /// equals the target sheet's name, and null for -2, -1, indexes outside SheetNames and other
    /// sheets. The other values are stored whichever branch runs.
    /// </summary>
    internal void SetChartData(
      List<short> a,
      ArrayList b,
      ArrayList c,
      ArrayList d,
      CalcContext e,
      ArrayList f,
      List<object> g)
    {
        if (this.Spread != null && this.SpreadSheetIndex == -1 && ReadSheetIndex == -1)
            this.ExternalNames = b;
        else if (this.ActiveSheet != null || this.SpreadSheetIndex > -1 && ReadSheetIndex > -1)
        {
            if (a != null)
            {
                SheetView sheetView = this.ActiveSheet;
                // With a Spread and both sheet indexes set, the sheet is found through
                // ResolveSheetIndex(0) rather than ActiveSheet.
                if (this.Spread != null && this.SpreadSheetIndex > -1 && ReadSheetIndex > -1)
                    sheetView = this.Spread.Sheets[this.ResolveSheetIndex(0)];
                if (sheetView != null)
                {
                    this.ExternalNames = new ArrayList();
                    foreach (short index in a)
                    {
                        if (index == -2)
                            this.ExternalNames.Add(null);
                        else if (index == -1)
                            this.ExternalNames.Add(null);
                        else if (this.SheetNames != null && index < this.SheetNames.Count && sheetView.SheetName.Equals(this.SheetNames[index]))
                            this.ExternalNames.Add(sheetView.DataModel);
                        else
                            this.ExternalNames.Add(null);
                    }
                }
            }
        }
        this.DefinedNames = c;
        this.CustomNames = d;
        this.Context = e;
        this.ExtraRecords = f;
        this.Constants = g;
    }

    /// <summary>
    /// True only when the writer is a SpreadExcelExporter whose SaveFlags has the value-2 bit set;
    /// any other writer gives false.
    /// </summary>
    bool HasOptionBitTwo()
    {
        SpreadExcelExporter a = this.biffWriter as SpreadExcelExporter;

        if (a != null && ((int)a.SaveFlags & 2) == 2)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Same test as HasOptionBitTwo for the value-4 bit of SaveFlags.
    /// </summary>
    bool HasOptionBitFour()
    {
        SpreadExcelExporter a = this.biffWriter as SpreadExcelExporter;

        if (a != null && ((int)a.SaveFlags & 4) == 4)
        {
            return true;
        }

        return false;
    }
    #endregion Common
    #endregion Methods
}
