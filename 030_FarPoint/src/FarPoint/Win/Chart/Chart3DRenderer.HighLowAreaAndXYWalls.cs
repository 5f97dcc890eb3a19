using System;
using System.Drawing;
using FarPoint.Win.Chart;

#if SILVERLIGHT
using System.Windows.Controls;
#elif GTK
#else
using System.Windows.Forms;
#endif

namespace FarPoint.Win.Chart
{
    /// <summary>
    /// The renderer to paint charts as 3D
    /// </summary>
    public partial class Chart3DRenderer : ChartRenderer
    {
        #region HighLowRegions

        void DrawHighLowArea(PlotContext2 g, YPlotArea a, HighLowAreaSeries s, int i)
        {
            ElementGroup h = CreateHighLowAreaGeometry(g, a, s, i);

            RectangleF bounds = h.GetBounds(a.Vertical);

            SetDefaultBounds(g);

            for (int k = 1; k < h.Count; k++)
            {
                AreaSegment3 r0 = h.Elements[k];
                if (r0 == null)
                    continue;
                
                float fx1 = r0.X1;
                float fx2 = r0.YHigh1;
                float fx3 = r0.YLow1;
                float x = r0.Z1;

                float fy1 = r0.X2;
                float fy2 = r0.YHigh2;
                float fy3 = r0.YLow2;
                float y = r0.Z2;

                int j = r0.PointIndex;
                Line line = styles.ResolveHighLowAreaBorder(s, i, j);
                Fill fill = styles.ResolveHighLowAreaFill(s, i, j);

                bool left = j == 1;
                bool right = j == s.Count - 1 || (k < h.Elements.Length - 1 && h.Elements[k + 1] == null);

                if (pickMode)
                {
                    uint pickId = ++pickCounter;
                    Color c = GetPickColor(pickId);
                    ulong hit = pickIdBits;
                    pickIdBits |= Chart3DRenderer.PickIdFlag | ((ulong)i << 40) | ((ulong)j << 20); 
                    pickIdMap.Add(pickId, pickIdBits);
                    pickIdBits = hit;
                    if (a.Vertical)
                        ChartRenderer2.DrawFilledBox(fx1, fy1, fx2, fy2, fx3, fy3, x, y, left, right, new SolidFill(c), bounds);
                    else
                        ChartRenderer2.DrawBar3D(fx2, fy2, fx3, fy3, fx1, fy1, x, y, left, right, new SolidFill(c), bounds);
                }
                else
                {
                    if (a.Vertical)
                    {
                        ChartRenderer2.DrawFilledBox(fx1, fy1, fx2, fy2, fx3, fy3, x, y, left, right, fill, bounds);
                        ChartRenderer2.DrawBoxWireframe(fx1, fy1, fx2, fy2, fx3, fy3, x, y, left, right, line);
                    }
                    else
                    {
                        ChartRenderer2.DrawBar3D(fx2, fy2, fx3, fy3, fx1, fy1, x, y, left, right, fill, bounds);
                        ChartRenderer2.DrawBoxWireframeFlipped(fx2, fy2, fx3, fy3, fx1, fy1, x, y, left, right, line);
                    }
                }
            }

            if (s.DropLinesVisible && !pickMode)
            {
                Line line2 = styles.ResolveHighLowAreaDropLine(s);

                for (int k = 0; k < h.Count; k++)
                {
                    DropLine p = h.Segments[k];
                    if (p == null)
                        continue;

                    float hx1 = p.X;
                    float hx2 = p.Y;
                    float hx3 = p.Z;
                    float hx = p.BaseY;

                    if (a.Vertical)
                    {
                        ChartRenderer2.DrawLine3D(hx1, hx, hx3, hx1, hx2, hx3, line2);
                    }
                    else
                    {
                        ChartRenderer2.DrawLine3D(hx, hx1, hx3, hx2, hx1, hx3, line2);
                    }
                }
            }

            ResetViewport();
        }
        #endregion //HighLowRegions

        #region HighLowLabels

        void DrawHighLowLabels(PlotContext2 g, YPlotArea a, HighLowAreaSeries s, int i)
        {
            ElementGroup p = CreateHighLowAreaGeometry(g, a, s, i);

            OpenGlNative.glMatrixMode(5889); //GL_PROJECTION

            OpenGlNative.glPushMatrix();
            OpenGlNative.glLoadIdentity();
            OpenGlNative.glOrtho(0, g.Bounds.Width, 0, g.Bounds.Height, -100, 100);

            OpenGlNative.glMatrixMode(5888); //GL_MODELVIEW

            OpenGlNative.glPushMatrix();
            OpenGlNative.glLoadIdentity();

            OpenGlNative.glBlendFunc(770, 771); // alpha blending
            OpenGlNative.glEnable(3042); //GL_BLEND
            OpenGlNative.glDisable(2929); //GL_DEPTH_TEST
            OpenGlNative.glDisable(2896); //GL_LIGHTING

            SeriesLabelRenderer u = new SeriesLabelRenderer(pickMode);

            u.FontScale = scaleFactor;

            for (int v = 0; v < p.Count; v++)
            {
                PaddedTextElement b = p.Items[v];
                if (b != null)
                {
                    int j = g.Scale.UseDateValues ? g.Scale.Indexes[v] : v;
                    bool z;
                    string str = ChartHelpers.GetPlotPointText(a, s, j, out z);
                    u.DrawBoxLabel(b, str, styles, s, i, j, pickMode, z);
                }
            }

            OpenGlNative.glMatrixMode(5889); //GL_PROJECTION
            OpenGlNative.glPopMatrix();

            OpenGlNative.glMatrixMode(5888); //GL_MODELVIEW
            OpenGlNative.glPopMatrix();
        }
        #endregion //HighLowLabels

        #region DrawMethodsPrivate

        void ApplyProjectionBounds(CoordinateMapper3D a)
        {     
            ChartRenderer2.ApplyXClipPlanes(a.ToDisplayX(0, false) - 0.375f, a.ToDisplayX(1, false) + 0.375f);
            ChartRenderer2.ApplyYClipPlanes(a.ToPixels(0, false) - 0.375f, a.ToPixels(1, false) + 0.375f);
            ChartRenderer2.ApplyZClipPlanes(a.ToDisplayY(0, false) - 0.375f, a.ToDisplayY(1, false) + 0.375f);
        }

        void DrawXYSeries(Graphics g, RectangleF bounds, XYPlotArea area)
        {
            if (area.XAxes.Count <= 0 || area.YAxes.Count <= 0)
                return;

            CoordinateMapper3D[,] aa = this.CreateProjectedCells(g, bounds, area);

            bool f = area.ZAxis.Reverse;

            DrawBackWall(aa, area);
            DrawSideWall(aa, area);
            DrawBottomWall(aa, area);

            if (!pickMode)
            {
                for (int i = 0; i < area.XAxes.Count; i++)
                    DrawValueRulerX(aa[i, 0], area, area.XAxes[i]);
                for (int j = 0; j < area.YAxes.Count; j++)
                    DrawValueRulerY(aa[0, j], area, area.YAxes[j]);

                DrawIndexRuler(aa[0, 0], area, area.ZAxis);
            }

            for (int i = 0; i < area.Series.Count; i++)
            {
                int j = f ? i : area.Series.Count - 1 - i;
                XYSeries v = (XYSeries)area.Series[j];

                if (!GetSeriesVisible(v))
                    continue;

                for (int k = 0; k < area.XAxes.Count; k++)
                {
                    if (v.XAxisId != area.XAxes[k].AxisId)
                        continue;
                    for (int l = 0; l < area.YAxes.Count; l++)
                    {
                        if (v.YAxisId != area.YAxes[l].AxisId)
                            continue;
                        if (v is XYPointSeries)
                        {
                            DrawPointSeries(aa[k, l], area, (XYPointSeries)v, j);
                            break;
                        }
                        if (v is XYLineSeries)
                        {
                            DrawLineSeries(aa[k, l], area, (XYLineSeries)v, j);
                            break;
                        }
                        if (v is XYBubbleSeries)
                        {
                            DrawBubbleSeries(aa[k, l], area, (XYBubbleSeries)v, j);
                            break;
                        }
                    }
                    break;
                }
            }
        }

        void DrawXYLabels(Graphics g, RectangleF bounds, XYPlotArea a)
        {
            if (a.XAxes.Count <= 0 || a.YAxes.Count <= 0)
                return;

            CoordinateMapper3D[,] matrices = CreateProjectedCells(g, bounds, a);

            for (int i = 0; i < a.XAxes.Count; i++)
                RenderXAxisValueLabels(matrices[i, 0], a, a.XAxes[i]);

            for (int j = 0; j < a.YAxes.Count; j++)
                RenderYAxisValueLabels(matrices[0, j], a, a.YAxes[j]);

            RenderIndexAxisLabels(matrices[0, 0], a, a.ZAxis);

            for (int i = 0; i < a.Series.Count; i++)
            {
                XYSeries s = (XYSeries)a.Series[i];

                if (!GetSeriesVisible(s))
                    continue;

                for (int k = 0; k < a.XAxes.Count; k++)
                {
                    if (s.XAxisId != a.XAxes[k].AxisId)
                        continue;
                    for (int l = 0; l < a.YAxes.Count; l++)
                    {
                        if (s.YAxisId != a.YAxes[l].AxisId)
                            continue;
                        if (s is XYPointSeries)
                        {
                            DrawPointLabels(matrices[k, l], a, (XYPointSeries)s, i);
                            break;
                        }
                        if (s is XYLineSeries)
                        {
                            DrawLineLabels(matrices[k, l], a, (XYLineSeries)s, i);
                            break;
                        }
                        if (s is XYBubbleSeries)
                        {
                            DrawBubbleLabels(matrices[k, l], a, (XYBubbleSeries)s, i);
                            break;
                        }
                    }
                    break;
                }
            }
        }

        AxisScale2 ComputeXScale(XYPlotArea area, ValueAxis axis)
        {
            AxisScale2 range = new AxisScale2();
            bool min = axis.AutoMinimum;
            bool max = axis.AutoMaximum;
            bool major = axis.AutoMajorUnit;
            bool minor = axis.AutoMinorUnit;
            bool label = axis.AutoLabelUnit;
            double _min = min ? double.MaxValue : axis.Minimum;
            double _max = max ? double.MinValue : axis.Maximum;
            double _major = major ? 1 : axis.MajorUnit;
            double _minor = minor ? 1 : axis.MinorUnit;
            double _label = label ? 1 : axis.LabelUnit;
            bool log = axis.Logarithmic;
            double lb = axis.LogarithmicBase;

            foreach (XYSeries s in area.Series)
            {
                if (s.XAxisId != axis.AxisId)
                    continue;
                if (!(min | max))
                    continue;
                else if (s is XYPointSeries)
                {
                    XYPointSeries p = (XYPointSeries)s;
                    for (int j = 0; j < p.Count; j++)
                    {
                        double v = p.XValues.Count > 0 ? p.XValues[j] : j;

                        if (!ChartHelpers.IsFiniteValue(v))
                            continue;
                        if (min)
                            _min = System.Math.Min(_min, v);
                        if (max)
                            _max = System.Math.Max(_max, v);
                    }
                }
                else if (s is XYLineSeries)
                {
                    XYLineSeries l = (XYLineSeries)s;
                    bool sm = l.SmoothedLine;
                    ChartHelpers.SplineSegment[] cs = sm ? ChartHelpers.BuildSplineSegments(l.XValues) : null;
                    for (int j = 0; j < l.Count; j++)
                    {
                        double v = l.XValues.Count > 0 ? l.XValues[j] : j;

                        if (!ChartHelpers.IsFiniteValue(v))
                            continue;
                        if (min)
                            _min = System.Math.Min(_min, v);
                        if (max)
                            _max = System.Math.Max(_max, v);

                        if (!sm || l.XValues.Count <= 0)
                            continue;
                        if (j <= 0 || cs[j - 1] == null)
                            continue;
                        for (int k = 0; k < 7; k++)
                        {
                            double f = cs[j - 1].Evaluate(j - 1 + (k + 1) / 8.0);

                            if (!ChartHelpers.IsFiniteValue(f))
                                continue;
                            if (min)
                                _min = System.Math.Min(_min, f);
                            if (max)
                                _max = System.Math.Max(_max, f);
                        }
                    }
                }
                else if (s is XYBubbleSeries)
                {
                    XYBubbleSeries b = (XYBubbleSeries)s;

                    for (int j = 0; j < b.Count; j++)
                    {
                        double v = b.XValues.Count > 0 ? b.XValues[j] : j;

                        if (!ChartHelpers.IsFiniteValue(v))
                            continue;
                        if (min)
                            _min = System.Math.Min(_min, v);
                        if (max)
                            _max = System.Math.Max(_max, v);
                    }
                }
            }

            _min = ChartHelpers.AdjustAxisMinimum(_min, _max, log, lb, min, max);
            _max = ChartHelpers.AdjustAxisMaximum(_min, _max, log, lb);
            _major = ChartHelpers.ClampToMinimum(_major, log, lb);
            _minor = ChartHelpers.ClampToMinimumForBar(_minor, log, lb);
            _label = ChartHelpers.ClampToMinimumForLine(_label, log, lb);
            if (min)
                _min = ChartHelpers.AdjustLowerBound(_min, _max, log, lb);
            if (max)
                _max = ChartHelpers.AdjustUpperBound(_min, _max, log, lb);
            if (major)
                _major = ChartHelpers.ComputeMajorUnit(_min, _max, minor, _minor, log, lb);
            if (minor)
                _minor = ChartHelpers.ComputeMinorUnit(_min, _max, _major, log);
            if (label)
                _label = ChartHelpers.GetFixedUnit(_min, _max, _major);
            if (min)
                _min = ChartHelpers.FloorToInterval(_min, _max, _major, log, lb);
            if (max)
                _max = ChartHelpers.CeilToInterval(_min, _max, _major, log, lb);

            range.Minimum = _min;
            range.Maximum = _max;
            range.Inverted = axis.Reverse;
            range.Logarithmic = log;
            range.LogBase = lb;
            range.MajorValues = ChartHelpers.GetLogTickValues(_min, _max, _major, log, lb);
            range.MinorValues = ChartHelpers.GetLogSubTickValues(_min, _max, _minor, log, lb);
            range.CustomValues = ChartHelpers.GetLogTickValuesRounded(_min, _max, _label, log, lb);

            return range;
        }

        AxisScale2 ComputeYScale(XYPlotArea area, ValueAxis axis)
        {
            AxisScale2 range = new AxisScale2();
            bool min = axis.AutoMinimum;
            bool max = axis.AutoMaximum;
            bool major = axis.AutoMajorUnit;
            bool minor = axis.AutoMinorUnit;
            bool label = axis.AutoLabelUnit;
            double _min = min ? double.MaxValue : axis.Minimum;
            double _max = max ? double.MinValue : axis.Maximum;
            double _major = major ? 1 : axis.MajorUnit;
            double _minor = minor ? 1 : axis.MinorUnit;
            double _label = label ? 1 : axis.LabelUnit;
            bool log = axis.Logarithmic;
            double lb = axis.LogarithmicBase;

            foreach (XYSeries s in area.Series)
            {
                if (s.YAxisId != axis.AxisId)
                    continue;
                if (!(min | max))
                    continue;
                else if (s is XYPointSeries)
                {
                    XYPointSeries p = (XYPointSeries)s;

                    for (int j = 0; j < p.Count; j++)
                    {
                        double v = p.YValues[j];

                        if (!ChartHelpers.IsFiniteValue(v))
                            continue;
                        if (min)
                            _min = System.Math.Min(_min, v);
                        if (max)
                            _max = System.Math.Max(_max, v);
                    }
                }
                else if (s is XYLineSeries)
                {
                    XYLineSeries l = (XYLineSeries)s;
                    bool sm = l.SmoothedLine;
                    ChartHelpers.SplineSegment[] cs = sm ? ChartHelpers.BuildSplineSegments(l.YValues) : null;

                    for (int j = 0; j < l.Count; j++)
                    {
                        double v = l.YValues[j];

                        if (!ChartHelpers.IsFiniteValue(v))
                            continue;
                        if (min)
                            _min = System.Math.Min(_min, v);
                        if (max)
                            _max = System.Math.Max(_max, v);

                        if (!sm || j <= 0 || cs[j - 1] == null)
                            continue;

                        for (int k = 0; k < 7; k++)
                        {
                            double f = cs[j - 1].Evaluate(j - 1 + (k + 1) / 8.0);

                            if (!ChartHelpers.IsFiniteValue(f))
                                continue;
                            if (min)
                                _min = System.Math.Min(_min, f);
                            if (max)
                                _max = System.Math.Max(_max, f);
                        }
                    }
                }
                else if (s is XYBubbleSeries)
                {
                    XYBubbleSeries b = (XYBubbleSeries)s;

                    for (int j = 0; j < b.Count; j++)
                    {
                        double v = b.YValues[j];

                        if (!ChartHelpers.IsFiniteValue(v))
                            continue;
                        if (min)
                            _min = System.Math.Min(_min, v);
                        if (max)
                            _max = System.Math.Max(_max, v);
                    }
                }
            }

            _min = ChartHelpers.AdjustAxisMinimum(_min, _max, log, lb, min, max);
            _max = ChartHelpers.AdjustAxisMaximum(_min, _max, log, lb);
            _major = ChartHelpers.ClampToMinimum(_major, log, lb);
            _minor = ChartHelpers.ClampToMinimumForBar(_minor, log, lb);
            _label = ChartHelpers.ClampToMinimumForLine(_label, log, lb);
            if (min)
                _min = ChartHelpers.AdjustLowerBound(_min, _max, log, lb);
            if (max)
                _max = ChartHelpers.AdjustUpperBound(_min, _max, log, lb);
            if (major)
                _major = ChartHelpers.ComputeMajorUnit(_min, _max, minor, _minor, log, lb);
            if (minor)
                _minor = ChartHelpers.ComputeMinorUnit(_min, _max, _major, log);
            if (label)
                _label = ChartHelpers.GetFixedUnit(_min, _max, _major);
            if (min)
                _min = ChartHelpers.FloorToInterval(_min, _max, _major, log, lb);
            if (max)
                _max = ChartHelpers.CeilToInterval(_min, _max, _major, log, lb);

            range.Minimum = _min;
            range.Maximum = _max;
            range.Inverted = axis.Reverse;
            range.Logarithmic = log;
            range.LogBase = lb;
            range.MajorValues = ChartHelpers.GetLogTickValues(_min, _max, _major, log, lb);
            range.MinorValues = ChartHelpers.GetLogSubTickValues(_min, _max, _minor, log, lb);
            range.CustomValues = ChartHelpers.GetLogTickValuesRounded(_min, _max, _label, log, lb);

            return range;
        }

        AxisScale ComputeIndexScale(XYPlotArea area, IndexAxis axis)
        {
            AxisScale range = new AxisScale();

            bool min = axis.AutoMinimum;
            bool max = axis.AutoMaximum;
            bool major = axis.AutoMajorUnit;
            bool minor = axis.AutoMinorUnit;
            bool label = axis.AutoLabelUnit;
            bool b = axis.TickBetween;
            double _min = min ? 0 : axis.Minimum;
            double _max = max ? area.Series.Count - 1 : axis.Maximum;
            double _major = major ? 1 : System.Math.Ceiling(axis.MajorUnit);
            double _minor = minor ? 1 : System.Math.Ceiling(axis.MinorUnit * 2) / 2;
            double _label = label ? 1 : System.Math.Ceiling(axis.LabelUnit);

            _min = ChartHelpers.ResolveUnsetMaximum(_min, _max, b && (min | max));
            _max = ChartHelpers.EnsureMaximumAboveMinimum(_min, _max, b && (min | max));

            if (minor)
                _minor = _major / 2;
            if (label)
                _label = ChartHelpers.GetFixedUnit(_min, _max, _major);
            if (min)
                _min = ChartHelpers.SubtractHalfOffset(_min, b);
            if (max)
                _max = ChartHelpers.AddHalfOffset(_max, b);

            range.Minimum = _min;
            range.Maximum = _max;
            range.Inverted = !axis.Reverse;
            range.MajorTickValues = ChartHelpers.GetTickValues(_min, _max, _major, b);
            range.MinorTickValues = ChartHelpers.GetTickValuesWithHalfShift(_min, _max, _minor, b);
            range.LabelTickValues = ChartHelpers.GetLinearTickValues(_min, _max, _label);

            return range;
        }

        internal CoordinateMapper3D[,] CreateProjectedCells(Graphics g, RectangleF bounds, XYPlotArea a)
        {
            CoordinateMapper3D[,] result = new CoordinateMapper3D[a.XAxes.Count, a.YAxes.Count];

            AxisScale2[] x = new AxisScale2[a.XAxes.Count];
            AxisScale2[] y = new AxisScale2[a.YAxes.Count];
            AxisScale z = this.ComputeIndexScale(a, a.ZAxis);

            for (int i = 0; i < x.Length; i++)
                x[i] = this.ComputeXScale(a, a.XAxes[i]);
            for (int i = 0; i < y.Length; i++)
                y[i] = this.ComputeYScale(a, a.YAxes[i]);

            for (int i = 0; i < result.GetLength(0); i++)
            {
                for (int j = 0; j < result.GetLength(1); j++)
                {
                    result[i, j] = new CoordinateMapper3D();
                    result[i, j].PrimaryScale = x[i];
                    result[i, j].AxisRange = y[j];
                    result[i, j].DepthScale = z;
                    result[i, j].ScaleX = a.Size.Width * bounds.Width * 72f / g.DpiX;
                    result[i, j].ScaleY = a.Size.Height * bounds.Height * 72f / g.DpiY;
                    result[i, j].ScaleZ = System.Math.Min(result[i, j].ScaleY / 2f, a.Depth * result[i, j].ScaleX);
                    result[i, j].Bounds = bounds;
                }
            }

            return result;
        }

        void DrawSideWall(CoordinateMapper3D[,] x, XYPlotArea a)
        {
            if (!a.SideWall.Visible)
                return;

            bool side = ChartRenderer2.IsXYRotationBackFacing(a);
            float zx1 = x[0, 0].ToDisplayX(side ? 0 : 1, false) - (side ? a.SideWall.Width : 0);
            float zx2 = x[0, 0].ToDisplayX(side ? 0 : 1, false) + (side ? 0 : a.SideWall.Width);
            float zy1 = x[0, 0].ToPixels(0, false);
            float zy2 = x[0, 0].ToPixels(1, false);
            float zz1 = x[0, 0].ToDisplayY(0, false);
            float zz2 = x[0, 0].ToDisplayY(1, false);

            if (pickMode)
            {
                Color c = GetPickColor(pickCounter);
                ChartRenderer2.DrawFilledBox(zx1, zy1, zz1, zx2, zy2, zz2, new SolidFill(c));
                return;
            }

            Fill fill = styles.ResolveWallFill(a.SideWall);
            ChartRenderer2.DrawFilledBox(zx1, zy1, zz1, zx2, zy2, zz2, fill);

            for (int i = 0; i < a.YAxes.Count; i++)
            {
                this.DrawSideWallStripes(x[0, i], a, a.YAxes[i], i);
            }
            this.DrawSideWallIndexStripes(x[0, 0], a, a.ZAxis);

            for (int i = 0; i < a.YAxes.Count; i++)
                this.DrawSideWallMinorGrid(x[0, i], a, a.YAxes[i]);
            this.DrawSideWallMinorIndexGrid(x[0, 0], a, a.ZAxis);

            for (int i = 0; i < a.YAxes.Count; i++)
                this.DrawSideWallMajorGrid(x[0, i], a, a.YAxes[i]);
            this.DrawSideWallMajorIndexGrid(x[0, 0], a, a.ZAxis);

            Line line = styles.ResolveWallBorder(a.SideWall);
            ChartRenderer2.DrawBoxOutline(zx1, zy1, zz1, zx2, zy2, zz2, line);
        }

        void DrawSideWallStripes(CoordinateMapper3D q, XYPlotArea a, ValueAxis axis, int axisIndex)
        {
            bool side = ChartRenderer2.IsXYRotationBackFacing(a);
            float zx = q.ToDisplayX(side ? 0 : 1, false);
            float zz1 = q.ToDisplayY(0, false);
            float zz2 = q.ToDisplayY(1, false);

            for (int i = 0; i < axis.Stripes.Count; i++)
            {
                Stripe s = axis.Stripes[i];
                double f = s.From;
                double t = s.To;
                float y1 = q.ToPixels(q.SecondaryValueToScale(f));
                float y2 = q.ToPixels(q.SecondaryValueToScale(t));
                Fill fill = styles.ResolveStripeFill(s);

                ApplyDoubleStep(axisIndex, a.YAxes.Count, i, axis.Stripes.Count);
                ChartRenderer2.FillBoxFacesAlongXRear(zx, y1, zz1, zx, y2, zz2, fill);
                SetFourStepOffset();
            }
        }

        void DrawSideWallIndexStripes(CoordinateMapper3D q, XYPlotArea a, IndexAxis axis)
        {
            bool side = ChartRenderer2.IsXYRotationBackFacing(a);
            float zx = q.ToDisplayX(side ? 0 : 1, false);
            float zy1 = q.ToPixels(0, false);
            float zy2 = q.ToPixels(1, false);

            for (int i = 0; i < axis.Stripes.Count; i++)
            {
                Stripe s = axis.Stripes[i];
                double f = s.From;
                double t = s.To;
                float z1 = q.ToDisplayY(q.DepthValueToScale(f));
                float z2 = q.ToDisplayY(q.DepthValueToScale(t));
                Fill fill = styles.ResolveStripeFill(s);

                ApplySingleStep(0, 1, i, axis.Stripes.Count);
                ChartRenderer2.FillBoxFacesAlongXRear(zx, zy1, z1, zx, zy2, z2, fill);
                SetFourStepOffset();
            }
        }

        void DrawSideWallMinorGrid(CoordinateMapper3D q, XYPlotArea a, ValueAxis axis)
        {
            if (!axis.MinorGridVisible)
                return;

            Line line = styles.ResolveValueAxisMinorGridLine(axis);
            bool side = ChartRenderer2.IsXYRotationBackFacing(a);
            float zx = q.ToDisplayX(side ? 0 : 1, false);
            float zz1 = q.ToDisplayY(0, false);
            float zz2 = q.ToDisplayY(1, false);

            foreach (double v in q.SecondaryTicks)
            {
                float y = q.ToPixels(v);
                ChartRenderer2.DrawLine3D(zx, y, zz1, zx, y, zz2, line);
            }
        }

        void DrawSideWallMinorIndexGrid(CoordinateMapper3D q, XYPlotArea a, IndexAxis axis)
        {
            if (!axis.MinorGridVisible)
                return;

            Line line = styles.ResolveIndexAxisMinorGridLine(axis);
            bool side = ChartRenderer2.IsXYRotationBackFacing(a);
            float zx = q.ToDisplayX(side ? 0 : 1, false);
            float zy1 = q.ToPixels(0, false);
            float zy2 = q.ToPixels(1, false);

            foreach (double v in q.DepthTicks)
            {
                float z = q.ToDisplayY(v);
                ChartRenderer2.DrawLine3D(zx, zy1, z, zx, zy2, z, line);
            }
        }

        void DrawSideWallMajorGrid(CoordinateMapper3D q, XYPlotArea a, ValueAxis axis)
        {
            if (!axis.MajorGridVisible)
                return;

            Line line = styles.ResolveValueAxisMajorGridLine(axis);
            bool side = ChartRenderer2.IsXYRotationBackFacing(a);
            float zx = q.ToDisplayX(side ? 0 : 1, false);
            float zz1 = q.ToDisplayY(0, false);
            float zz2 = q.ToDisplayY(1, false);

            foreach (double v in q.Maximums)
            {
                float y = q.ToPixels(v);
                ChartRenderer2.DrawLine3D(zx, y, zz1, zx, y, zz2, line);
            }
        }

        void DrawSideWallMajorIndexGrid(CoordinateMapper3D q, XYPlotArea a, IndexAxis axis)
        {
            if (!axis.MajorGridVisible)
                return;

            Line line = styles.ResolveIndexAxisMajorGridLine(axis);
            bool side = ChartRenderer2.IsXYRotationBackFacing(a);
            float zx = q.ToDisplayX(side ? 0 : 1, false);
            float zy1 = q.ToPixels(0, false);
            float zy2 = q.ToPixels(1, false);

            foreach (double v in q.DepthValues)
            {
                float z = q.ToDisplayY(v);
                ChartRenderer2.DrawLine3D(zx, zy1, z, zx, zy2, z, line);
            }
        }

        void DrawBottomWall(CoordinateMapper3D[,] x, XYPlotArea a)
        {
            if (!a.BottomWall.Visible)
                return;

            float zx1 = x[0, 0].ToDisplayX(0, false);
            float zx2 = x[0, 0].ToDisplayX(1, false);
            float zy1 = x[0, 0].ToPixels(0, false) - a.BottomWall.Width;
            float zy2 = x[0, 0].ToPixels(0, false);
            float zz1 = x[0, 0].ToDisplayY(0, false);
            float zz2 = x[0, 0].ToDisplayY(1, false);

            if (pickMode)
            {
                Color c = GetPickColor(pickCounter);
                ChartRenderer2.DrawFilledBox(zx1, zy1, zz1, zx2, zy2, zz2, new SolidFill(c));
                return;
            }

            Fill fill = styles.ResolveWallFill(a.BottomWall);
            ChartRenderer2.DrawFilledBox(zx1, zy1, zz1, zx2, zy2, zz2, fill);

            for (int i = 0; i < a.XAxes.Count; i++)
                this.DrawBottomWallStripes(x[i, 0], a, a.XAxes[i], i);
            this.DrawBottomWallIndexStripes(x[0, 0], a, a.ZAxis);

            for (int i = 0; i < a.XAxes.Count; i++)
                this.DrawBottomWallMinorGrid(x[i, 0], a, a.XAxes[i]);
            this.DrawBottomWallMinorIndexGrid(x[0, 0], a, a.ZAxis);

            for (int i = 0; i < a.XAxes.Count; i++)
                this.DrawBottomWallMajorGrid(x[i, 0], a, a.XAxes[i]);
            this.DrawBottomWallMajorIndexGrid(x[0, 0], a, a.ZAxis);

            Line line = styles.ResolveWallBorder(a.BottomWall);
            ChartRenderer2.DrawBoxOutline(zx1, zy1, zz1, zx2, zy2, zz2, line);
        }

        void DrawBottomWallStripes(CoordinateMapper3D q, XYPlotArea a, ValueAxis axis, int axisIndex)
        {
            float zy = q.ToPixels(0, false);
            float zz1 = q.ToDisplayY(0, false);
            float zz2 = q.ToDisplayY(1, false);

            for (int i = 0; i < axis.Stripes.Count; i++)
            {
                Stripe s = axis.Stripes[i];
                double f = s.From;
                double t = s.To;
                float x1 = q.ToDisplayX(q.PrimaryValueToScale(f));
                float x2 = q.ToDisplayX(q.PrimaryValueToScale(t));
                Fill fill = styles.ResolveStripeFill(s);

                ApplyTripleStep(axisIndex, a.XAxes.Count, i, axis.Stripes.Count);
                ChartRenderer2.FillBoxFacesAlongYRear(x1, zy, zz1, x2, zy, zz2, fill);
                SetFourStepOffset();
            }
        }

        void DrawBottomWallIndexStripes(CoordinateMapper3D q, XYPlotArea a, IndexAxis axis)
        {
            float zx1 = q.ToDisplayX(0, false);
            float zx2 = q.ToDisplayX(1, false);
            float zy = q.ToPixels(0, false);

            for (int i = 0; i < axis.Stripes.Count; i++)
            {
                Stripe s = axis.Stripes[i];
                double f = s.From;
                double t = s.To;
                float z1 = q.ToDisplayY(q.DepthValueToScale(f));
                float z2 = q.ToDisplayY(q.DepthValueToScale(t));
                Fill fill = styles.ResolveStripeFill(s);

                ApplySingleStep(0, 1, i, axis.Stripes.Count);
                ChartRenderer2.FillBoxFacesAlongYRear(zx1, zy, z1, zx2, zy, z2, fill);
                SetFourStepOffset();
            }
        }

        void DrawBottomWallMinorGrid(CoordinateMapper3D q, XYPlotArea a, ValueAxis axis)
        {
            if (!axis.MinorGridVisible)
                return;

            Line line = styles.ResolveValueAxisMinorGridLine(axis);
            float zy = q.ToPixels(0, false);
            float zz1 = q.ToDisplayY(0, false);
            float zz2 = q.ToDisplayY(1, false);

            foreach (double v in q.PrimaryTicks)
            {
                float x = q.ToDisplayX(v);
                ChartRenderer2.DrawLine3D(x, zy, zz1, x, zy, zz2, line);
            }
        }

        void DrawBottomWallMinorIndexGrid(CoordinateMapper3D q, XYPlotArea a, IndexAxis axis)
        {
            if (!axis.MinorGridVisible)
                return;

            Line line = styles.ResolveIndexAxisMinorGridLine(axis);
            float zx1 = q.ToDisplayX(0, false);
            float zx2 = q.ToDisplayX(1, false);
            float zy = q.ToPixels(0, false);

            foreach (double v in q.DepthTicks)
            {
                float z = q.ToDisplayY(v);
                ChartRenderer2.DrawLine3D(zx1, zy, z, zx2, zy, z, line);
            }
        }

        void DrawBottomWallMajorGrid(CoordinateMapper3D q, XYPlotArea a, ValueAxis axis)
        {
            if (!axis.MajorGridVisible)
                return;

            Line line = styles.ResolveValueAxisMajorGridLine(axis);
            float zy = q.ToPixels(0, false);
            float zz1 = q.ToDisplayY(0, false);
            float zz2 = q.ToDisplayY(1, false);

            foreach (double v in q.Minimums)
            {
                float x = q.ToDisplayX(v);
                ChartRenderer2.DrawLine3D(x, zy, zz1, x, zy, zz2, line);
            }
        }

        void DrawBottomWallMajorIndexGrid(CoordinateMapper3D q, XYPlotArea a, IndexAxis axis)
        {
            if (!axis.MajorGridVisible)
                return;

            Line line = styles.ResolveIndexAxisMajorGridLine(axis);
            float zx1 = q.ToDisplayX(0, false);
            float zx2 = q.ToDisplayX(1, false);
            float zy = q.ToPixels(0, false);

            foreach (double v in q.DepthValues)
            {
                float z = q.ToDisplayY(v);
                ChartRenderer2.DrawLine3D(zx1, zy, z, zx2, zy, z, line);
            }
        }

        void DrawBackWall(CoordinateMapper3D[,] x, XYPlotArea a)
        {
            if (!a.BackWall.Visible)
                return;

            bool side = ChartRenderer2.IsXYPlotAreaFacing(a);
            float zx1 = x[0, 0].ToDisplayX(0, false);
            float zx2 = x[0, 0].ToDisplayX(1, false);
            float zy1 = x[0, 0].ToPixels(0, false);
            float zy2 = x[0, 0].ToPixels(1, false);
            float zz1 = x[0, 0].ToDisplayY(side ? 0 : 1, false) - (side ? a.BackWall.Width : 0);
            float zz2 = x[0, 0].ToDisplayY(side ? 0 : 1, false) + (side ? 0 : a.BackWall.Width);
            
            if (pickMode)
            {
                Color c = GetPickColor(pickCounter);
                ChartRenderer2.DrawFilledBox(zx1, zy1, zz1, zx2, zy2, zz2, new SolidFill(c));
                return;
            }

            Fill fill = styles.ResolveWallFill(a.BackWall);
            ChartRenderer2.DrawFilledBox(zx1, zy1, zz1, zx2, zy2, zz2, fill);

            for (int i = 0; i < a.XAxes.Count; i++)
                this.DrawBackWallXStripes(x[i, 0], a, a.XAxes[i], i);

            for (int i = 0; i < a.YAxes.Count; i++)
                this.DrawBackWallYStripes(x[0, i], a, a.YAxes[i], i);

            for (int i = 0; i < a.XAxes.Count; i++)
                this.DrawBackWallXMinorGrid(x[i, 0], a, a.XAxes[i]);

            for (int i = 0; i < a.YAxes.Count; i++)
                this.DrawBackWallYMinorGrid(x[0, i], a, a.YAxes[i]);

            for (int i = 0; i < a.XAxes.Count; i++)
                this.DrawValueGridX(x[i, 0], a, a.XAxes[i]);

            for (int i = 0; i < a.YAxes.Count; i++)
                this.DrawValueGridY(x[0, i], a, a.YAxes[i]);

            Line line = styles.ResolveWallBorder(a.BackWall);
            ChartRenderer2.DrawBoxOutline(zx1, zy1, zz1, zx2, zy2, zz2, line);
        }

        void DrawBackWallXStripes(CoordinateMapper3D q, XYPlotArea a, ValueAxis axis, int axisIndex)
        {
            bool side = ChartRenderer2.IsXYPlotAreaFacing(a);
            float zy1 = q.ToPixels(0, false);
            float zy2 = q.ToPixels(1, false);
            float zz = q.ToDisplayY(side ? 0 : 1, false);

            for (int i = 0; i < axis.Stripes.Count; i++)
            {
                Stripe s = axis.Stripes[i];
                double f = s.From;
                double t = s.To;
                float x1 = q.ToDisplayX(q.PrimaryValueToScale(f));
                float x2 = q.ToDisplayX(q.PrimaryValueToScale(t));
                Fill fill = styles.ResolveStripeFill(s);

                ApplyTripleStep(axisIndex, a.XAxes.Count, i, axis.Stripes.Count);
                ChartRenderer2.FillBoxFacesAlongZRear(x1, zy1, zz, x2, zy2, zz, fill);
                SetFourStepOffset();
            }
        }

        void DrawBackWallYStripes(CoordinateMapper3D q, XYPlotArea a, ValueAxis axis, int axisIndex)
        {
            bool side = ChartRenderer2.IsXYPlotAreaFacing(a);
            float zx1 = q.ToDisplayX(0, false);
            float zx2 = q.ToDisplayX(1, false);
            float zz = q.ToDisplayY(side ? 0 : 1, false);

            for (int i = 0; i < axis.Stripes.Count; i++)
            {
                Stripe s = axis.Stripes[i];
                double f = s.From;
                double t = s.To;
                float y1 = q.ToPixels(q.SecondaryValueToScale(f));
                float y2 = q.ToPixels(q.SecondaryValueToScale(t));
                Fill fill = styles.ResolveStripeFill(s);

                ApplyDoubleStep(axisIndex, a.YAxes.Count, i, axis.Stripes.Count);
                ChartRenderer2.FillBoxFacesAlongZRear(zx1, y1, zz, zx2, y2, zz, fill);
                SetFourStepOffset();
            }
        }

        void DrawBackWallXMinorGrid(CoordinateMapper3D q, XYPlotArea a, ValueAxis axis)
        {
            if (!axis.MinorGridVisible)
                return;

            Line line = styles.ResolveValueAxisMinorGridLine(axis);
            bool side = ChartRenderer2.IsXYPlotAreaFacing(a);
            float zy1 = q.ToPixels(0, false);
            float zy2 = q.ToPixels(1, false);
            float zz = q.ToDisplayY(side ? 0 : 1, false);

            foreach (double v in q.PrimaryTicks)
            {
                float x = q.ToDisplayX(v);
                ChartRenderer2.DrawLine3D(x, zy1, zz, x, zy2, zz, line);
            }
        }

        void DrawBackWallYMinorGrid(CoordinateMapper3D q, XYPlotArea a, ValueAxis axis)
        {
            if (!axis.MinorGridVisible)
                return;

            Line line = styles.ResolveValueAxisMinorGridLine(axis);
            bool side = ChartRenderer2.IsXYPlotAreaFacing(a);
            float zx1 = q.ToDisplayX(0, false);
            float zx2 = q.ToDisplayX(1, false);
            float zz = q.ToDisplayY(side ? 0 : 1, false);

            foreach (double v in q.SecondaryTicks)
            {
                float y = q.ToPixels(v);
                ChartRenderer2.DrawLine3D(zx1, y, zz, zx2, y, zz, line);
            }
        }
        #endregion //DrawMethodsPrivate
    }
}
