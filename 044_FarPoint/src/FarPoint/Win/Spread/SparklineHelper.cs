/*
 * Draws line, column and win/loss sparklines for one cell through the Graphics of an
 * IPaintingContext. Each public painter shrinks the cell rectangle by a zoom-scaled margin and
 * settles the vertical value range from the passed minimum and maximum or from the setting's
 * custom axis bounds. It then splits the width into equal slots, one per value, or calls
 * GetItemWidthForDateAxis when the setting asks for a date axis. Line charts stroke one
 * GraphicsPath and then overlay diamond markers through Paint_Markers. Column and win/loss charts
 * hand each value to a per-item painter that picks a fill color in the order low, high, first,
 * last, negative. PaintXAxis draws the optional axis line for line and column charts, and the
 * win/loss painter draws its own axis at mid-height.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using FarPoint.Win.Spread.CellType;
using System.Drawing.Drawing2D;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using Color = System.Drawing.Color;

namespace FarPoint.Win.Spread
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static partial class SparklineHelper
    {
        // Fields
        private const int DefaultLowColor = -3145728;
        /// <summary>
        /// ARGB value used as the fallback axis color in PaintXAxis and in the win/loss axis.
        /// </summary>
        private const int DefaultForeColor = -16777216;
        /// <summary>
        /// Same ARGB value that the painters pass as a literal when the setting defines no series
        /// color.
        /// </summary>
        private const int DefaultSeriesColor = -13148014;
        private const int LineWidgetOffset = 1;
        internal const int PaddingPixels = 4;
        /// <summary>
        /// Share of each slot that a column or win/loss bar fills; the rest is split evenly on both
        /// sides as a gap, so a 10 px slot gives an 8 px bar starting 1 px into the slot.
        /// </summary>
        private const float WidthRatio = 0.8f;
        // Methods
        public static void PaintLineSparkline(IPaintingContext context, System.Drawing.Rectangle rect, double[] values, double MinValue, double MaxValue, double[] dateAxisValues, double MinDateAxisValue, double MaxDateAxisValue, GrapeCity.Spreadsheet.SparklineSetting sparklineSetting)
        {
            // A null or empty values array draws nothing.
            int length;
            if (values == null)
            {
                length = 0;
            }
            else
            {
                length = values.Length;
            }
            if (length < 1)
            {
                return;
            }
            Rectangle rectangle = rect;
            // The 4-pixel margin scales with zoom and DPI and rounds away from zero, so a factor
            // of 1.5 gives 6 px on each side and a 100 px wide cell keeps 88 px.
            int psMargin = (int)Math.Round(4 * context.ZoomFactorIncludeDpi, MidpointRounding.AwayFromZero);
            rectangle.Inflate(-psMargin, -psMargin);
            int x = rectangle.X;
            int y = rectangle.Y;
            int width = rectangle.Width;
            int height = rectangle.Height;
            bool isDateAxis = (sparklineSetting != null) && (dateAxisValues != null) && sparklineSetting.IsDateAxis;
            if (isDateAxis)
            {
                // With a date axis, only positions that have both a value and a date take part.
                length = Math.Min(length, dateAxisValues.Length);
            }
            bool rightToLeft = (sparklineSetting != null) && sparklineSetting.RightToLeft;
            bool customMin = (sparklineSetting != null) && (sparklineSetting.MinAxisType == GrapeCity.Spreadsheet.SparkScale.CustomValue);
            bool customMax = (sparklineSetting != null) && (sparklineSetting.MaxAxisType == GrapeCity.Spreadsheet.SparkScale.CustomValue);
            double minY = customMin ? sparklineSetting.ManualMin : MinValue;
            double maxY = customMax ? sparklineSetting.ManualMax : MaxValue;
            // Flat range: equal custom bounds draw nothing, equal negative bounds move maxY up by
            // its own size (both -3 gives -3..0), and both zero widen to -0.5..0.5; equal positive
            // bounds stay flat and the scale below handles them.
            if (minY == maxY)
            {
                if( customMin | customMax)
                {
                    return;
                }
                else if (minY < 0)
                {
                    maxY += Math.Abs(maxY);
                }
                else if (minY == 0)
                {
                    const double seed = .5;
                    minY -= seed;
                    maxY += seed;
                }
            }
            else if (minY > maxY)
            {
                // An inverted range draws nothing.
                return;
            }
            var gr = context.Graphics;
            // The caller's smoothing mode is kept so it can be put back after the antialiased line
            // and markers are drawn.
            var sm = gr.SmoothingMode;
            gr.SmoothingMode = SmoothingMode.HighQuality;

            double dBaseValue = MinDateAxisValue;
            {
                double yRange = maxY - minY;
                // Pixels per value unit. A height of 40 over -10..10 gives 2; a zero range uses
                // height/max(maxY,1), so all values at 5 give 8.
                float verticalScale = (float)((yRange == 0) ? height / (float)Math.Max(maxY, 1) : height * 1f / yRange);
                // Slot width for evenly spaced values; the date-axis branch replaces it.
                float horizontalScale = width * 1f / (float)length;
                float itemWidth;

                if (isDateAxis && (length > 1))
                {
                    // Sets both the slot width and the scale, and may rewrite dateAxisValues and
                    // dBaseValue into slot numbers starting at 0, which every later offset
                    // calculation then uses.
                    GetItemWidthForDateAxis(out itemWidth, ref dateAxisValues, width, out horizontalScale, ref dBaseValue);
                }
                else
                {
                    itemWidth = (float)width / length;
                }
                if ((sparklineSetting != null) && sparklineSetting.DisplayXAxis)
                {
                    // Y at which the value 0 falls: with y=4, maxY=10 and scale 2 this is 24.
                    float xAxisY = y + (float)(maxY * verticalScale);
                    bool isNANMin = double.IsNaN(MinValue);
                    // With a numeric minimum the axis is checked against the inner rectangle; with
                    // a NaN minimum PaintXAxis gets the full cell and works out its own position.
                    if (!isNANMin)
                    {
                        rect.Y = rectangle.Y;
                        rect.Height = rectangle.Height;
                    }
                    PaintXAxis(context, rect, sparklineSetting, xAxisY, (float)verticalScale,isNANMin);
                }
                Color defaultColor;
                if ((sparklineSetting == null) || sparklineSetting.SeriesColor.IsNoDefinedColor())
                {
                    defaultColor = context.ToGdiColor(GrapeCity.Core.SchemeColor.CreateArgbColor(-13148014));
                }
                else
                {
                    defaultColor = context.ToGdiColor(sparklineSetting.SeriesColor);
                }
                Color color = defaultColor;
                // The line is at least 1 unit wide, and markers are 2 units larger than the line.
                float lineWeight = (sparklineSetting != null) ? Math.Max(1f, (float)sparklineSetting.LineWeight) : 1f;
                float markerSize = lineWeight + 2f;

                // The cast requires the context to be a SpreadCellPainter and throws otherwise;
                // without window graphics 96 DPI is assumed.
                var windowsGraphics = ((SpreadCellPainter)context).WindowGraphics;
                float dpi = (float)(windowsGraphics == null ? 96 : windowsGraphics.DeviceDpiY);
                // Turns point sizes into pixels (dpi/72), so a weight of 1.5 at 96 DPI becomes 2
                // px.
                lineWeight *= dpi / 96f * 96f / 72;
                markerSize *= dpi / 96f  * 96f / 72;
                
                Pen pen = new Pen(color, lineWeight);
                pen.LineJoin = LineJoin.Round;
                pen.MiterLimit = lineWeight;

                GraphicsPath path = new GraphicsPath();

                // Finds the first non-NaN value in drawing order; if every value is NaN nothing is
                // drawn.
                int index = rightToLeft ? length - 1 : 0;
                if (!rightToLeft)
                {
                    while ((index < length) && double.IsNaN(values[index]))
                    {
                        index++;
                    }
                    if (index == length)
                    {
                        return;
                    }
                }
                else
                {
                    while (index >= 0 && double.IsNaN(values[index]))
                    {
                        index--;
                    }
                    if(index < 0)
                    {
                        return;
                    }
                }

                // Points sit at slot centers: offset from the left edge (or from the right edge
                // when right-to-left) plus half a slot, e.g. x=4, slot 10, index 2 gives 29.
                float offset = isDateAxis ? ((float)(Math.Floor(dateAxisValues[index]) - Math.Floor(dBaseValue)) * horizontalScale) : (index * horizontalScale);
                float pointX = rightToLeft ? ((rectangle.Right - offset) - (itemWidth / 2f)) : ((x + offset) + (itemWidth / 2f));
                // maxY maps to the top of the inner rectangle and values grow downward from there.
                PointF cur = new PointF(pointX, y + (float)(maxY - values[index]) * verticalScale);
                bool newFigure = false;
                int start = index;
                int stop = -1;
                // Defaults walk backward to -1 for right-to-left; the branch below switches to a
                // forward walk up to length.
                int step = -1;
                if (!rightToLeft)
                {
                    stop = length;
                    step = 1;
                }
                start += step;
                // A null setting counts as gaps. A NaN value either breaks the line (gaps) or is
                // skipped so its neighbours join directly.
                bool gapsForBlanks = (sparklineSetting == null) || (sparklineSetting.DisplayBlanksAs == GrapeCity.Spreadsheet.DisplayBlanksAs.Gaps);
                for (int i = start; i != stop; i += step)
                {
                    // A missing date skips its value without breaking the line.
                    if (isDateAxis && double.IsNaN(dateAxisValues[i]))
                    {
                        continue;
                    }
                    if (double.IsNaN(values[i]))
                    {
                        if (gapsForBlanks)
                        {
                            path.StartFigure();
                            newFigure = true;
                            continue;
                        }
                        continue;
                    }

                    offset = isDateAxis ? ((float)(Math.Floor(dateAxisValues[i]) - Math.Floor(dBaseValue)) * horizontalScale) : (i * horizontalScale);
                    float itemX = rightToLeft ? ((rectangle.Right - offset) - (itemWidth / 2f)) : ((x + offset) + (itemWidth / 2f));
                    PointF end = new PointF(itemX, y + (float)(maxY - values[i]) * verticalScale);
                    // The first point after a gap only starts the new figure; no segment joins it
                    // to the point before the gap.
                    if (newFigure)
                    {
                        cur = end;
                        newFigure = false;
                    }
                    else
                    {
                        path.AddLine(cur, end);
                        cur = end;
                    }
                }

                pen.EndCap = LineCap.Round;
                pen.StartCap = LineCap.Round;

                Rectangle clipRect = rectangle;
                // The clip grows by half the pen width so round caps on edge points are not cut.
                clipRect.Inflate((int)Math.Ceiling(pen.Width / 2), (int)Math.Ceiling(pen.Width / 2));

                Region oldClip = gr.Clip;
                // Intersecting keeps drawing inside any clip the caller already set.
                gr.SetClip(clipRect, CombineMode.Intersect);
                try
                {
                    // Any exception from DrawPath is discarded, so the old clip is restored and
                    // the markers still get drawn.
                    gr.DrawPath(pen, path);
                }
                catch { }
                gr.Clip = oldClip;

                pen.Dispose();
                path.Dispose();

                if (sparklineSetting != null)
                {
                    // The marker pass runs only when some highlight or marker flag is on.
                    if (sparklineSetting.ShowHigh || sparklineSetting.ShowLast || sparklineSetting.ShowLow || sparklineSetting.ShowFirst || sparklineSetting.ShowMarkers || sparklineSetting.ShowNegative)
                    {
                        // Any highlight color left undefined falls back to DefaultLowColor.
                        GrapeCity.Spreadsheet.Color settingColor = sparklineSetting.LowColor.IsNoDefinedColor() ? GrapeCity.Spreadsheet.Color.FromArgb(DefaultLowColor) : sparklineSetting.LowColor;
                        Color lowColor = context.ToGdiColor(settingColor);
                        settingColor = sparklineSetting.HighColor.IsNoDefinedColor() ? GrapeCity.Spreadsheet.Color.FromArgb(DefaultLowColor) : sparklineSetting.HighColor;
                        Color highColor = context.ToGdiColor(settingColor);
                        settingColor = sparklineSetting.FirstColor.IsNoDefinedColor() ? GrapeCity.Spreadsheet.Color.FromArgb(DefaultLowColor) : sparklineSetting.FirstColor;
                        Color firstColor = context.ToGdiColor(settingColor);
                        settingColor = sparklineSetting.LastColor.IsNoDefinedColor() ? GrapeCity.Spreadsheet.Color.FromArgb(DefaultLowColor) : sparklineSetting.LastColor;
                        Color lastColor = context.ToGdiColor(settingColor);
                        settingColor = sparklineSetting.NegativeColor.IsNoDefinedColor() ? GrapeCity.Spreadsheet.Color.FromArgb(DefaultLowColor) : sparklineSetting.NegativeColor;
                        Color negativeColor = context.ToGdiColor(settingColor);
                        settingColor = sparklineSetting.MarkersColor.IsNoDefinedColor() ? GrapeCity.Spreadsheet.Color.FromArgb(DefaultLowColor) : sparklineSetting.MarkersColor;
                        Color markersColor = context.ToGdiColor(settingColor);
                        int first = 0;
                        int last = length - 1;
                        // Without a date axis, first and last are the array ends even when those
                        // values are NaN; with one, they skip NaN dates.
                        if (isDateAxis)
                        {
                            while (first < length)
                            {
                                if (!double.IsNaN(dateAxisValues[first])) break;
                                first++;
                            }
                            while (last >= 0)
                            {
                                if (!double.IsNaN(dateAxisValues[last])) break;
                                last--;
                            }
                        }
                        if (rightToLeft)
                        {
                            index = length - 1;
                            stop = -1;
                            step = -1;
                        }
                        else
                        {
                            index = 0;
                            stop = length;
                            step = 1;
                        }
                        double lowest;
                        double highest;
                        // Low and High markers compare each value against these extremes of the
                        // values array.
                        CalcHelper.MinMax(values, out lowest, out highest);
                        double minDate = 0, maxDate = 0;
                        if (isDateAxis)
                            CalcHelper.MinMax(dateAxisValues, out minDate, out maxDate);

                        for (int j = index; j != stop; j += step)
                        {
                            if (double.IsNaN(values[j]))
                            {
                                continue;
                            }

                            offset = isDateAxis ? ((float)(Math.Floor(dateAxisValues[j]) - Math.Floor(dBaseValue)) * horizontalScale) : (j * horizontalScale);
                            pointX = rightToLeft ? ((rectangle.Right - offset) - (itemWidth / 2f)) : ((x + offset) + (itemWidth / 2f));
                            // Y is rounded to 7 decimals so that points at the range extremes
                            // compare exactly equal to the rectangle edges below.
                            PointF point = new PointF(pointX, (float)Math.Round(y + (maxY - values[j]) * verticalScale, 7, MidpointRounding.AwayFromZero));
                            // Points exactly on the bottom or top edge move inward by
                            // max(lineWeight/4, 1), e.g. 1 px for a 2 px line.
                            if (point.Y == rectangle.Bottom)
                            {
                                point.Y -= Math.Max(lineWeight / 4, 1);
                            }
                            if (point.Y == rectangle.Y)
                            {
                                point.Y += Math.Max(lineWeight / 4, 1);
                            }
                            // Only points inside the inner rectangle get a marker.
                            if (!(point.X < rectangle.X) && !(point.X > rectangle.Right) && !(point.Y < rectangle.Y) && !(point.Y > rectangle.Bottom))
                            {
                                // Color priority is low, high, first, last, negative, then plain
                                // markers; when all values are equal, each point matches lowest
                                // and gets the low color. A point matching nothing gets no marker
                                // unless ShowMarkers is set.
                                if (sparklineSetting.ShowLow && (values[j] == lowest))
                                {
                                    color = lowColor;
                                }
                                else if (sparklineSetting.ShowHigh && (values[j] == highest))
                                {
                                    color = highColor;
                                }
                                else
                                {
                                    if (sparklineSetting.ShowFirst && ((isDateAxis && (dateAxisValues[j] == minDate)) || (!isDateAxis && (j == first))))
                                    {
                                        color = firstColor;
                                    }
                                    else if (sparklineSetting.ShowLast && ((isDateAxis && (dateAxisValues[j] == maxDate)) || (!isDateAxis && (j == last))))
                                    {
                                        color = lastColor;
                                    }
                                    else if (sparklineSetting.ShowNegative && (values[j] < 0.0))
                                    {
                                        color = negativeColor;
                                    }
                                    else
                                    {
                                        if (!sparklineSetting.ShowMarkers)
                                        {
                                            continue;
                                        }
                                        color = markersColor;
                                    }
                                }
                                Paint_Markers(gr, point, color, markerSize);
                            }
                        }
                    }
                }

                gr.SmoothingMode = sm;
            }
        }

        private static void Paint_Markers(Graphics gdi, PointF vertex, Color color, float defalutMarkerSize)
        {
            // Half the marker size, rounded away from zero, at least 1.5; a size of 4 gives 2.
            float halfSize = Math.Max(1.5f, (float)Math.Round(defalutMarkerSize / 2f, MidpointRounding.AwayFromZero));
            PointF[] tempPoints = new PointF[] { new PointF(-halfSize, -halfSize), 
                                                               new PointF(halfSize, -halfSize), 
                                                               new PointF(halfSize, halfSize), 
                                                               new PointF(-halfSize, halfSize) 
                                                             };
            // The square is rotated 45° about the origin and then moved to the vertex, giving a
            // diamond centered on the point whose diagonal is about 5.66 px for a half size of 2.
            System.Drawing.Drawing2D.Matrix mx = new System.Drawing.Drawing2D.Matrix();
            mx.Rotate(45.0f);
            mx.Translate(vertex.X, vertex.Y, System.Drawing.Drawing2D.MatrixOrder.Append);
            mx.TransformPoints(tempPoints);
            // GDI+ path point types: 0 starts the figure, 1 adds lines, 129 is a line that also
            // closes the figure.
            System.Drawing.Drawing2D.GraphicsPath markerPath = new System.Drawing.Drawing2D.GraphicsPath(tempPoints, new byte[] { 0, 1, 1, 129 });
            mx.Dispose();
            Brush brush = new SolidBrush(color);
            gdi.FillPath(brush, markerPath);
            brush.Dispose();
            markerPath.Dispose();
        }

        public static void PaintColumnSparkline(IPaintingContext context, System.Drawing.Rectangle rect, double[] values, double minValue, double maxValue, double[] dateAxisValues, double MinDateAxisValue, double MaxDateAxisValue, GrapeCity.Spreadsheet.SparklineSetting sparklineSetting)
        {
            // Null or empty values draw nothing.
            int length = values == null ? 0 : values.Length;
            if (length <= 0)
            {
                return;
            }
            double lowest, highest;
            CalcHelper.MinMax(values, out lowest, out highest);

            Graphics graphics = context.Graphics;
            Rectangle inner = rect;
            int margin = (int)Math.Round(4 * context.ZoomFactorIncludeDpi, MidpointRounding.AwayFromZero);
            inner.Inflate(-margin, -margin);
            int x = inner.X;
            int curY = inner.Y;
            int width = inner.Width;
            int height = inner.Height;

            bool isDateAxis = ((dateAxisValues != null) && (sparklineSetting != null) && sparklineSetting.IsDateAxis);
            // A date axis also needs finite minimum and maximum dates; otherwise slots are spaced
            // evenly.
            if (isDateAxis)
            {
                if (double.IsNaN(MinDateAxisValue) || double.IsNaN(MaxDateAxisValue))
                    isDateAxis = false;
            }

            bool rightToLeft = (sparklineSetting != null) && sparklineSetting.RightToLeft;

            bool customMin = (sparklineSetting != null) && (sparklineSetting.MinAxisType == GrapeCity.Spreadsheet.SparkScale.CustomValue);
            bool customMax = (sparklineSetting != null) && (sparklineSetting.MaxAxisType == GrapeCity.Spreadsheet.SparkScale.CustomValue);
            double lower = customMin ? sparklineSetting.ManualMin : minValue;
            double upper = customMax ? sparklineSetting.ManualMax : maxValue;
            // Equal bounds: both zero move upper to the largest value; other equal bounds draw
            // nothing when either is custom.
            if (lower == upper)
            {
                if (lower == 0)
                {
                    upper = highest;
                }
                else 
                {
                    if ( customMin | customMax )
                    {
                        return;
                    }
                }
            }
            else if (lower > upper)
            {
                // An inverted range draws nothing.
                return;
            }

            float itemBasicWidth = width * 1f / length;

            double dBaseValue = MinDateAxisValue;
            float itemWidth;

            if (isDateAxis && (length > 1))
            {
                GetItemWidthForDateAxis(out itemWidth, ref dateAxisValues, width, out itemBasicWidth, ref dBaseValue);
            }
            else
            {
                itemWidth = (float)width / length;
            }

            // Fallback fill passed to each item for highlight kinds whose color is undefined.
            Color color = context.ToGdiColor( GrapeCity.Core.SchemeColor.CreateArgbColor(DefaultLowColor));

            // When all values are equal this replaces the bounds chosen above: all zero draws
            // nothing, otherwise the range spans from 0 to the value, so all 5 gives 0..5.
            if (minValue == maxValue)
            {
                if (minValue == 0)
                {
                    return;
                }
                else
                {
                    lower = Math.Min(0, minValue);
                    upper = Math.Max(0, minValue);
                }
            }

            // An all-positive range has its lower bound pulled just below the smallest value, by
            // 1/99 of the span, so the smallest bar keeps some height: 10..109 gives a lower bound
            // of 9.
            if (!customMin && lower > 0)
            {
                lower = minValue - (upper - lower) / 99;
            }

            // The all-negative case mirrors this at the top: -109..-10 gives an upper bound of -9.
            if (!customMax && upper < 0)
            {
                upper = maxValue + (upper - lower) / 99;
            }

            float verticalScale = height / (float)(upper - lower);
            // Baseline is the Y of value 0 and can lie outside the rectangle: bottom 44, scale 0.4
            // and lower 9 give 47.6, and bars are clipped later.
            float baseline = inner.Bottom + (float)lower * verticalScale;
            // Right-to-left paints from the last value, and each item measures its slot from the
            // right edge.
            if (rightToLeft)
            {
                for (int i = length - 1; i >= 0; i--)
                {
                    PaintColumnItem(context, inner, values, dateAxisValues, dBaseValue, MaxDateAxisValue, sparklineSetting, isDateAxis, itemWidth, verticalScale, x, itemBasicWidth, rightToLeft, length, color, i, lowest, highest, baseline);
                }
            }
            else
            {
                for (int i = 0; i < length; i++)
                {
                    PaintColumnItem(context, inner, values, dateAxisValues, dBaseValue, MaxDateAxisValue, sparklineSetting, isDateAxis, itemWidth, verticalScale, x, itemBasicWidth, rightToLeft, length, color, i, lowest, highest, baseline);
                }
            }

            if ((sparklineSetting != null) && sparklineSetting.DisplayXAxis)
            {
                // Uses the same zero line as the bar baseline, measured from the top.
                float xAxisY = curY + (float)(upper * verticalScale);
                bool isNANMin = double.IsNaN(minValue);
                if (!isNANMin)
                {
                    rect.Y = inner.Y;
                    rect.Height = inner.Height;
                }
                PaintXAxis(context, rect, sparklineSetting, xAxisY, verticalScale, isNANMin);
            }
        }

        private static void PaintColumnItem(IPaintingContext context, Rectangle rect, double[] values, double[] dateAxisValues, double dBaseValue, double MaxDateAxisValue, GrapeCity.Spreadsheet.SparklineSetting sparklineSetting, bool isDateAxis, float itemWidth, float verticalScale, int x, float itemBasicWidth, bool rightToLeft, int arrCount, Color color, int i, double lowest, double highest, float baseline)
        {
            // NaN and zero values draw no bar.
            bool flag = !double.IsNaN(values[i]) && (values[i] != 0);
            if (flag)
            {
                var gr = context.Graphics;
                double baseDay = Math.Floor(dBaseValue);
                // Slot index is the value index, or the whole-day difference from the base date on
                // a date axis, times the slot width.
                float offset = isDateAxis ? (float)Math.Round(Math.Floor(dateAxisValues[i]) - baseDay, MidpointRounding.AwayFromZero) * itemBasicWidth : i * itemBasicWidth;
                // The bar starts inside its slot by half the unused share; right-to-left measures
                // the slot from the right edge minus one slot width.
                PointF end = new PointF(((!rightToLeft) ? (x + offset) : (rect.Right - itemBasicWidth - offset)) + ((itemWidth * (1f - WidthRatio)) / 2f), baseline);

                // Bars are at least 1 px tall in their sign's direction, so 0.1 at scale 2 still
                // gives 1 px.
                float barHeight = values[i] < 0 ? Math.Min(-1 ,(float)values[i] * verticalScale) : Math.Max( 1, (float)values[i] * verticalScale);

                float top = (baseline - barHeight) ;
                // A negative barHeight puts top below the baseline, so the smaller of the two is
                // always the bar's upper edge.
                RectangleF rect2 = new RectangleF(end.X, Math.Min(baseline, top), Math.Max(1, (itemBasicWidth * WidthRatio)), Math.Abs(barHeight));
                // Bars are clipped to the inner rectangle, and a bar fully outside draws nothing.
                rect2 = RectangleF.Intersect(rect2, rect);
                if (rect2.IsEmpty)
                {
                    return;
                }
                // After clipping a bar keeps at least 1 px height anchored at its bottom, and at
                // least 1 px width anchored at its right.
                if (rect2.Height < 1)
                {
                    rect2.Y = rect2.Bottom - 1;
                    rect2.Height = 1;
                }
                if (rect2.Width < 1)
                {
                    rect2.X = rect2.Right - 1;
                    rect2.Width = 1;
                }

                Color defaultColor;
                if ((sparklineSetting == null) || sparklineSetting.SeriesColor.IsNoDefinedColor())
                {
                    defaultColor = context.ToGdiColor(GrapeCity.Core.SchemeColor.CreateArgbColor(-13148014));
                }
                else
                {
                    defaultColor = context.ToGdiColor(sparklineSetting.SeriesColor);
                }
                Color fillColor = defaultColor;
                if (sparklineSetting != null)
                {
                    double minDate = 0, maxDate = 0;
                    if (isDateAxis)
                        CalcHelper.MinMax(dateAxisValues, out minDate, out maxDate);
                    // Same priority as the line markers; an undefined highlight color uses the
                    // color passed in. Without a date axis, first and last are index 0 and
                    // arrCount-1.
                    if (sparklineSetting.ShowLow && (values[i] == lowest))
                    {
                        fillColor = sparklineSetting.LowColor.IsNoDefinedColor() ? color : context.ToGdiColor(sparklineSetting.LowColor);
                    }
                    else if (sparklineSetting.ShowHigh && (values[i] == highest))
                    {
                        fillColor = sparklineSetting.HighColor.IsNoDefinedColor() ? color : context.ToGdiColor(sparklineSetting.HighColor);
                    }
                    else
                    {
                        if (sparklineSetting.ShowFirst && ((isDateAxis && (dateAxisValues[i] == minDate)) || (!isDateAxis && (i == 0))))
                        {
                            fillColor = sparklineSetting.FirstColor.IsNoDefinedColor() ? color : context.ToGdiColor(sparklineSetting.FirstColor);
                        }
                        else if (sparklineSetting.ShowLast && ((isDateAxis && (dateAxisValues[i] == maxDate)) || (!isDateAxis && (i == (arrCount - 1)))))
                        {
                            fillColor = sparklineSetting.LastColor.IsNoDefinedColor() ? color : context.ToGdiColor(sparklineSetting.LastColor);
                        }
                        else if (sparklineSetting.ShowNegative && (values[i] < 0))
                        {
                            fillColor = sparklineSetting.NegativeColor.IsNoDefinedColor() ? color : context.ToGdiColor(sparklineSetting.NegativeColor);
                        }
                    }
                }
                Brush brush = new SolidBrush(fillColor);
                gr.FillRectangle(brush, rect2);
                brush.Dispose();
            }
        }

        private static bool IsDayChart(double[] dDateAxisArray, out int minIndex, out int gcd)
        {
            // minIndex ends one before the first non-NaN date (-1 if there is none before it).
            // Fewer than two dates from there means a plain day chart.
            gcd = 365;
            int i = 0;
            int nlen = dDateAxisArray.Length;
            for (; i < nlen && double.IsNaN( dDateAxisArray[i]); i++) ;
            minIndex = i - 1;
            i++;
            if (i >= nlen)
                return false;
            double minDayIntervalLen;
            for (; i < nlen; i++ )
            {
                // Every gap between neighbours must be at least 28, else it is a day chart; one
                // gap under 365 sets the unit to 28. So 0,31,59 gives 28 and 0,365,730 gives 365.
                // Comparisons with NaN are false, so a NaN date neither rejects nor changes the
                // unit.
                minDayIntervalLen = dDateAxisArray[i] - dDateAxisArray[i - 1];
                if (minDayIntervalLen < 28)
                    return false;

                if (minDayIntervalLen < 365)
                    gcd = 28;
            }
            return true;
        }

        private static void GetItemWidthForDateAxis(out float itemBasicWidth, ref double[] doubleArray, float width, out float horizontalScale, ref double minDate)
        {
            double min, max;
            GrapeCity.CalcEngine.CalcHelper.MinMax(doubleArray, out min, out max, minDate);
            int minIndex, dayIntervalGcd, i;
            // For wider spacing, dates become slot numbers: (date - min) / unit, rounded, with
            // leading NaNs kept; dates 100,128,156 at unit 28 become 0,1,2. minDate is then set to
            // 0 so callers' offsets count slots.
            if (IsDayChart(doubleArray, out minIndex, out dayIntervalGcd))
            {
                int j = 0;
                int length = doubleArray.Length;
                double[] daynumArrary = new double[length];
                for (; j <= minIndex; j++)
                {
                    daynumArrary[j] = double.NaN;
                }
                daynumArrary[j] = Math.Round((doubleArray[j] - min) / dayIntervalGcd);
                j++;
                int k;
                do
                {
                    daynumArrary[j] = Math.Round((doubleArray[j] - min) / dayIntervalGcd);
                    k = j + 1;
                    j = k;
                }
                while (k < length);
                minDate = 0;
                doubleArray = daynumArrary;
                
                GrapeCity.CalcEngine.CalcHelper.MinMax(doubleArray, out min, out max, minDate);
            }
            // The slot count spans whole numbers from min to max inclusive, so slots 0..2 over
            // width 88 give three slots of about 29.33 px; day charts get one slot per day.
            i = (int)(Math.Floor(max) - Math.Floor(min)) + 1;
            horizontalScale = width / i;
            itemBasicWidth = horizontalScale;
        }

        public static void PaintWinLossSparkline(IPaintingContext context, System.Drawing.Rectangle rect, double[] values, double MinValue, double MaxValue, double[] dateAxisValues, double MinDateAxisValue, double MaxDateAxisValue, GrapeCity.Spreadsheet.SparklineSetting sparklineSetting)
        {
            // Null or empty values draw nothing.
            int length = values == null ? 0 : values.Length;
            if (length <= 0)
            {
                return;
            }
            double lowest, highest;
            CalcHelper.MinMax(values, out lowest, out highest);

            Graphics graphics = context.Graphics;
            Rectangle inner = rect;
            int margin = (int)Math.Round(4 * context.ZoomFactorIncludeDpi, MidpointRounding.AwayFromZero);
            inner.Inflate(-margin, -margin);
            int x = inner.X;
            int curY = inner.Y;
            int width = inner.Width;
            int height = inner.Height;

            bool isDateAxis = (dateAxisValues != null) && (sparklineSetting != null) && sparklineSetting.IsDateAxis;
            bool rightToLeft = (sparklineSetting != null) && sparklineSetting.RightToLeft;

            float horizontalScale = width * 1f / length;

            double dBaseValue = MinDateAxisValue;
            float itemWidth;

            if (isDateAxis && (length > 1))
            {
                GetItemWidthForDateAxis(out itemWidth, ref dateAxisValues, width, out horizontalScale, ref dBaseValue);
            }
            else
            {
                itemWidth = (float)width / length;
            }
            // Bars fill 80% of a slot but are never narrower than 1 px.
            float itemWidthWithoutSpace = Math.Max(itemWidth * 0.8f, 1);

            int i;

            Color color = context.ToGdiColor(GrapeCity.Core.SchemeColor.CreateArgbColor(DefaultLowColor));
            if (!rightToLeft)
            {
                for (i = 0; i < length; i++)
                {
                    PaintWinLossSparkline(context, inner, sparklineSetting, color, isDateAxis, horizontalScale, dBaseValue, itemWidth, itemWidthWithoutSpace, x, rightToLeft, length, values, dateAxisValues, i, lowest, highest);
                }
            }
            else
            {
                for (i = length - 1; i >= 0; i--)
                {
                    PaintWinLossSparkline(context, inner, sparklineSetting, color, isDateAxis, horizontalScale, dBaseValue, itemWidth, itemWidthWithoutSpace, x, rightToLeft, length, values, dateAxisValues, i, lowest, highest);
                }
            }

            if ((sparklineSetting != null) && sparklineSetting.DisplayXAxis)
            {
                // The axis sits at mid-height and is inset a fixed 4 px from the outer cell edges,
                // not from the zoom-scaled margin.
                int xAxisY = curY + (height / 2);
                Color axesLineColor = sparklineSetting.AxisColor.IsNoDefinedColor() ? context.ToGdiColor(GrapeCity.Core.SchemeColor.CreateArgbColor(DefaultForeColor)) : context.ToGdiColor(sparklineSetting.AxisColor);
                Pen p = new Pen(axesLineColor);
                graphics.DrawLine(p, rect.X + 4, xAxisY, rect.Right - 4, xAxisY);
                p.Dispose();
            }
        }

        private static void PaintWinLossSparkline(IPaintingContext context_, Rectangle rect, GrapeCity.Spreadsheet.SparklineSetting sparklineSetting, Color color, bool isDateAxis, float horizontalScale, double dBaseValue, float itemWidth, float itemWidthWithoutSpace, int x, bool rightToLeft, int arrLength, double[] arrValues, double[] dateAxisValues, int i, double lowest, double highest)
        {
            if (!double.IsNaN(arrValues[i]) && arrValues[i] != 0)
            {
                var graphics = context_.Graphics;
                // On a date axis the offset uses the raw date difference without flooring, unlike
                // the other two chart types.
                float offset = isDateAxis ? (float)(dateAxisValues[i] - dBaseValue) * horizontalScale : i * horizontalScale;
                float left = rightToLeft ? (rect.Right - itemWidth - offset) : (x + offset);
                PointF end = new PointF(left + itemWidth * (1f - WidthRatio) / 2f, rect.Y);
                RectangleF rect2;
                if (arrValues[i] > 0)
                {
                    // Every bar has the same height: positive values fill the upper half and
                    // negative the lower half. Integer division means a height of 41 gives 20 px
                    // halves.
                    rect2 = new RectangleF(end.X, rect.Y, itemWidthWithoutSpace, rect.Height / 2);
                }
                else
                {
                    rect2 = new RectangleF(end.X, rect.Y + rect.Height / 2, itemWidthWithoutSpace, rect.Height / 2);
                }
                Color defaultColor;
                if ((sparklineSetting == null) || sparklineSetting.SeriesColor.IsNoDefinedColor())
                {
                    defaultColor = context_.ToGdiColor(GrapeCity.Core.SchemeColor.CreateArgbColor(-13148014));
                }
                else
                {
                    defaultColor = context_.ToGdiColor(sparklineSetting.SeriesColor);
                }
                Color defaultSeriesColor = defaultColor;
                Color defaultLowColor = color;
                if (sparklineSetting != null)
                {
                    double minDate = 0;
                    double maxDate = 0;
                    if (isDateAxis)
                        CalcHelper.MinMax(dateAxisValues, out minDate, out maxDate);
                    // Same priority as the column items; an undefined highlight color uses the
                    // color passed in.
                    if (sparklineSetting.ShowLow && (arrValues[i] == lowest))
                    {
                        defaultSeriesColor = sparklineSetting.LowColor.IsNoDefinedColor() ? defaultLowColor : context_.ToGdiColor(sparklineSetting.LowColor);
                    }
                    else if (sparklineSetting.ShowHigh && (arrValues[i] == highest))
                    {
                        defaultSeriesColor = sparklineSetting.HighColor.IsNoDefinedColor() ? defaultLowColor : context_.ToGdiColor(sparklineSetting.HighColor);
                    }
                    else
                    {
                        if (sparklineSetting.ShowFirst && ((isDateAxis && (dateAxisValues[i] == minDate)) || (!isDateAxis && (i == 0))))
                        {
                            defaultSeriesColor = sparklineSetting.FirstColor.IsNoDefinedColor() ? defaultLowColor : context_.ToGdiColor(sparklineSetting.FirstColor);
                        }
                        else if (sparklineSetting.ShowLast && ((isDateAxis && (dateAxisValues[i] == maxDate)) || (!isDateAxis && (i == (arrLength - 1)))))
                        {
                            defaultSeriesColor = sparklineSetting.LastColor.IsNoDefinedColor() ? defaultLowColor : context_.ToGdiColor(sparklineSetting.LastColor);
                        }
                        else if (sparklineSetting.ShowNegative && (arrValues[i] < 0))
                        {
                            defaultSeriesColor = sparklineSetting.NegativeColor.IsNoDefinedColor() ? defaultLowColor : context_.ToGdiColor(sparklineSetting.NegativeColor);
                        }
                    }
                }
                Brush brush = new SolidBrush(defaultSeriesColor);
                graphics.FillRectangle(brush, rect2);
                brush.Dispose();
            }
        }

        private static void PaintXAxis(IPaintingContext context_, Rectangle rect, GrapeCity.Spreadsheet.SparklineSetting sparklineSetting, float xAxisYPosition, double verticalScale, bool isNANMinValue)
        {
            float height = rect.Height;
            var graphics = context_.Graphics;
            var savedSM = graphics.SmoothingMode;
            // Smoothing is off so the 1 px axis line stays sharp; the previous mode is put back at
            // the end.
            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
            // With a NaN minimum the position comes from the setting's bounds, landing in the
            // middle of the rectangle when their span is zero.
            if (isNANMinValue)
            {
                double lower = 0d;
                if ((sparklineSetting != null) && (sparklineSetting.MinAxisType == GrapeCity.Spreadsheet.SparkScale.CustomValue))
                {
                    lower = Math.Max(sparklineSetting.ManualMin, -1);
                }
                double upper = 0d;
                if ((sparklineSetting != null) && (sparklineSetting.MinAxisType == GrapeCity.Spreadsheet.SparkScale.CustomValue))
                {
                    lower = Math.Max(sparklineSetting.ManualMin, 1);
                }
                if ((upper - lower) == 0)
                {
                    xAxisYPosition = rect.Bottom - (height / 2);
                }
                else
                {
                    xAxisYPosition = (float)Math.Round(rect.Bottom + ((lower * height) / (upper - lower)), MidpointRounding.AwayFromZero);
                }
            }
            // The line is drawn only for a finite position inside the rectangle, inset 4 px from
            // each side. Callers reach here only with a non-null setting, which the color lookup
            // relies on.
            if ((!double.IsNaN(xAxisYPosition)) && (xAxisYPosition <= rect.Bottom) && (xAxisYPosition >= rect.Y))
            {
                Color axesLineColor = sparklineSetting.AxisColor.IsNoDefinedColor() ? context_.ToGdiColor(GrapeCity.Core.SchemeColor.CreateArgbColor(DefaultForeColor)) : context_.ToGdiColor(sparklineSetting.AxisColor);
                Pen p = new Pen(axesLineColor);
                graphics.DrawLine(p, rect.X + 4, xAxisYPosition, rect.Right - 4, xAxisYPosition);
                p.Dispose();
            }
            graphics.SmoothingMode = savedSM;
        }
    }
}
