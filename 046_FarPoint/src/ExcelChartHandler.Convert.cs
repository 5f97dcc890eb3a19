using System;
using System.Drawing;
using FarPoint.Win.Chart;
using FarPoint.Excel;
using Line = FarPoint.Win.Chart.Line;
using Fill = FarPoint.Win.Chart.Fill;

/// <summary>
/// The imported side of the chart conversions: the fills and borders the Excel reader hands over
/// become chart fills and lines (the reverse of ConvertFillToInfo and ConvertLineToBorder).
/// </summary>
internal partial class ExcelChartHandler
{
    /// <summary>
    /// A gradient when both colours are set and the fill is shaded; no fill when the fill has no
    /// colours and no shading; else a solid fill of the fore colour. Image fills and null give null.
    /// </summary>
    Fill CreateFill(FillInfo fillInfo)
    {
        Fill fill = null;
        if (fillInfo != null && fillInfo.Image == null)
        {
            if (!fillInfo.ForeColor.IsEmpty && !fillInfo.BackColor.IsEmpty && fillInfo.ShadingStyle != ShadingStyle.None)
            {
                fill = new GradientFill(fillInfo.ForeColor, fillInfo.BackColor, ToGradientStyle(fillInfo.ShadingStyle));
            }
            else if (fillInfo.EmptyColors && fillInfo.ShadingStyle == ShadingStyle.None)
            {
                fill = new NoFill();
            }
            else if (!fillInfo.ForeColor.IsEmpty)
            {
                fill = new SolidFill(fillInfo.ForeColor);
            }
        }
        return fill;
    }

    Fill CreateSolidFill(Color color)
    {
        return new SolidFill(color);
    }

    GradientStyle ToGradientStyle(ShadingStyle style)
    {
        switch (style)
        {
            case ShadingStyle.Vertical:
                return GradientStyle.Vertical;
            case ShadingStyle.DiagonalDown:
                return GradientStyle.ForwardDiagonal;
            case ShadingStyle.DiagonalUp:
                return GradientStyle.BackwardDiagonal;
            default:
                return GradientStyle.Horizontal;
        }
    }

    /// <summary>The border sunburst and treemap charts draw around their nodes when none is imported: white, 0.75 pt.</summary>
    BorderLine CreateDefaultBorderLine()
    {
        return new BorderLine(Color.White, 0.75f);
    }

    /// <summary>
    /// A border of style None gives no line; else a line of the border's colour, compound, dash,
    /// cap, join and arrows. A width of 0 or less becomes 0.75, wider ones are capped at 3. Null gives null.
    /// </summary>
    Line CreateLine(BorderLine border)
    {
        if (border == null)
            return null;
        if (border.Style == LineStyle.None)
            return new NoLine();
        float width = border.Width <= 0f ? 0.75f : Math.Min(3f, border.Width);
        return new EnhancedSolidLine(border.LineColor, width, ToCompoundType(border.CompoundType), ToDashType(border.DashType),
            ToCapType(border.CapType), ToJoinType(border.JoinType), ToArrowType(border.StartArrowType), ToArrowType(border.EndArrowType),
            Math.Max(0, Math.Min(8, border.StartArrowSize)), Math.Max(0, Math.Min(8, border.EndArrowSize)));
    }

    CompoundType ToCompoundType(LineCompoundType type)
    {
        switch (type)
        {
            case LineCompoundType.dbl: return CompoundType.Double;
            case LineCompoundType.thickThin: return CompoundType.ThickThin;
            case LineCompoundType.thinThick: return CompoundType.ThinThick;
            case LineCompoundType.tri: return CompoundType.Triple;
            default: return CompoundType.Simple;
        }
    }

    DashType ToDashType(LineDashType type)
    {
        switch (type)
        {
            case LineDashType.dash: return DashType.Dash;
            case LineDashType.sysDash: return DashType.Dot;
            case LineDashType.dashDot: case LineDashType.sysDashDot: return DashType.DashDot;
            case LineDashType.dot: case LineDashType.sysDot: return DashType.RoundDot;
            case LineDashType.lgDash: return DashType.LgDash;
            case LineDashType.lgDashDot: return DashType.LgDashDot;
            case LineDashType.lgDashDotDot: case LineDashType.sysDashDotDot: return DashType.LgDashDotDot;
            default: return DashType.Solid;
        }
    }

    CapType ToCapType(LineCapType type)
    {
        switch (type)
        {
            case LineCapType.rnd: return CapType.Round;
            case LineCapType.sq: return CapType.Square;
            default: return CapType.Flat;
        }
    }

    JoinType ToJoinType(LineJoinType type)
    {
        switch (type)
        {
            case LineJoinType.Bevel: return JoinType.Bevel;
            case LineJoinType.Miter: return JoinType.Miter;
            default: return JoinType.Round;
        }
    }

    ArrowType ToArrowType(LineStartEndType type)
    {
        switch (type)
        {
            case LineStartEndType.arrow: return ArrowType.OpenArrow;
            case LineStartEndType.diamond: return ArrowType.DiamondArrow;
            case LineStartEndType.triangle: return ArrowType.Arrow;
            case LineStartEndType.stealth: return ArrowType.StealthArrow;
            case LineStartEndType.oval: return ArrowType.OvalArrow;
            default: return ArrowType.NoArrow;
        }
    }

    /// <summary>
    /// The border and fill of one data point, kept at the point's index in the series' lists
    /// (padded with nulls up to it), as the treemap and sunburst point patterns are.
    /// </summary>
    void ApplyPointPattern(LineCollection borders, FillCollection fills, int pointIndex, Pattern pattern)
    {
        if (pattern == null || pointIndex < 0)
        {
            return;
        }
        Line line = this.CreateLine(pattern.Border);
        if (line != null && borders != null)
        {
            if (pointIndex < borders.Count)
            {
                borders[pointIndex] = line;
            }
            else
            {
                while (borders.Count < pointIndex)
                {
                    borders.Add(null);
                }
                borders.Add(line);
            }
        }
        Fill fill = this.CreateFill(pattern.Fill);
        if (fill != null && fills != null)
        {
            if (pointIndex < fills.Count)
            {
                fills[pointIndex] = fill;
            }
            else
            {
                while (fills.Count < pointIndex)
                {
                    fills.Add(null);
                }
                fills.Add(fill);
            }
        }
    }
}
