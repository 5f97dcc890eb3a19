/*
 * Turns an axis's configured location into a position between 0 and 1 across the plot, plus a
 * direction sign, and then uses that position, wall visibility and plot-area rotation to work out
 * offsets for 3D axis labels and titles. GetIndexAxisPosition and GetValueAxisPosition both pass
 * to ComputePosition. That method either picks a fixed end (0 or 1), takes a fraction of the scale
 * range from ComputeScalePosition, or takes a fraction of the division count from
 * ComputeIndexPosition. It mirrors the result when IsReversed reports an inverted axis. The three
 * wall-layout methods call one of the position methods first and hand the distance and sign to
 * ComputeWallOffsets. The class keeps no state; everything comes from the arguments.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using FarPoint.Win.Chart;

internal static class AxisLayoutHelper
{
    #region PositionValue 計算
    /// <summary>
    /// AxisPositionからPositionValueを計算します。
    /// </summary>
    /// <param name="rangeInfo"></param>
    /// <param name="position"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    private static double ComputeIndexPosition(IChartDataModel rangeInfo, AxisPosition position, double value)
    {
        // The value is treated as a 1-based index: flooring and subtracting one turns 3.7 into 2,
        // and 1 into 0.
        value = System.Math.Floor(value);
        value -= 1;

        double result;
        // Division count: for a logarithmic model it is the number of date tick values or of
        // steps, chosen by UseDateValues; otherwise it is Origin minus Interval, truncated to int.
        int divCount = rangeInfo.IsLogarithmic ?
            (rangeInfo.Scale.UseDateValues ? rangeInfo.Scale.DateTickValues.Count : rangeInfo.Steps.Count) :
            (int)(rangeInfo.Origin - rangeInfo.Interval);
        if (rangeInfo.IsLogarithmic)
        {
            // Unless both TickBetween and RequiresRescale are set, N entries span only N-1 gaps,
            // so one division is dropped.
            if (!rangeInfo.Scale.TickBetween || !rangeInfo.Scale.RequiresRescale)
            {
                divCount--;
            }

        }
        // The unclamped index is kept so the BetweenTicks branch below can tell whether it lay
        // past the last division.
        var orgValue = value;
        // Clamped to [0, divCount] and divided; a zero count gives 0 instead of dividing by zero.
        // Example: index 2 with 4 divisions gives 0.5.
        value = System.Math.Min(System.Math.Max(value, 0), divCount);
        result = (divCount == 0 ? 0 : value / divCount);

        if (rangeInfo.IsLogarithmic)
        {
            if (!rangeInfo.Scale.TickBetween || !rangeInfo.Scale.RequiresRescale)
            {
                // Only value axes can reach here with BetweenTicks, because GetIndexAxisPosition
                // always passes OnTicks. The result moves back half a division: 0.5 - 0.5/4 =
                // 0.375. An index past the range is pinned to 1, and a negative result is raised
                // to 0.
                if (position == AxisPosition.BetweenTicks)
                {
                    if (orgValue > divCount)
                    {
                        result = 1;
                    }
                    else
                    {
                        result -= 0.5 / divCount;
                        if (result < 0)
                        {
                            result = 0;
                        }
                    }
                }
            }
        }

        return result;
    }
    #endregion

    #region 軸スケール上の位置計算
    /// <summary>
    /// 値軸情報から、指定したAxisLocationからの場所の割合を求め、返します。
    /// </summary>
    /// <remarks>
    /// このメソッドは、データ値ではなく、軸スケールを使用して計算を行います。
    /// </remarks>
    private static double ComputeScalePosition(List<double> scale, AxisInfo.AxisType type, AxisLocation location, double loc,
        IChartDataModel rangeInfo)
    {
        double num;
        // Only Value starts from the caller's number; Origin is overwritten below. With a null or
        // empty scale this starting value is returned unchanged.
        num = location == AxisLocation.Value ? loc : 0;

        if (scale != null && scale.Count > 0)
        {
            double max;
            double min;

            if (type == AxisInfo.AxisType.X)
            {
                // For X, the bounds come from AxisRange when it exists, otherwise from the first
                // and last scale entries.
                max = rangeInfo.AxisRange != null ? rangeInfo.AxisRange.Maximum : scale[0];
                min = rangeInfo.AxisRange != null ? rangeInfo.AxisRange.Minimum : scale[scale.Count - 1];
            }
            else
            {
                // For other axes the bounds come from the first and last entries of Minimums when
                // it has any, otherwise from the scale.
                var count = rangeInfo.Minimums.Count;
                max = count > 0 ? rangeInfo.Minimums[count - 1] : scale[0];
                min = count > 0 ? rangeInfo.Minimums[0] : scale[scale.Count - 1];
            }

            // Swapping keeps min <= max whichever order the source list had.
            if (max < min)
            {
                var wk = max;
                max = min;
                min = wk;
            }

            if (location == AxisLocation.Origin)
            {
                // Origin sits at zero when zero lies inside the range; otherwise it sits at min,
                // which gives fraction 0.
                if (min <= 0 && 0 <= max)
                {
                    num = 0;
                }
                else
                {
                    num = min;
                }
            }

            // The value is clamped into the range and shifted by min. Example: min 10, max 50,
            // value 30 gives 20, then 20/40 = 0.5.
            num = (System.Math.Max(System.Math.Min(num, max), min) - min);
            // A range with equal max and min leaves the result at 0.
            num = (max == min ? 0 : num / (max - min));
        }

        return num;
    }
    #endregion

    #region PositionValue計算
    public static void GetIndexAxisPosition(IndexAxis axis, IChartDataModel rangeInfo, out double Distance,
        out float Angle)
    {
        // Index axes always lay out on ticks, whatever their own Position says.
        ComputePosition(axis, axis.AxisInfoType, axis.Location, AxisPosition.OnTicks, axis.LocationCustomValue,
            rangeInfo, out Distance, out Angle);
    }

    /// <summary>
    /// 値軸の起点となるポイントの位置と引かれる線の向きを表すx位置を求めます。
    /// </summary>
    public static void GetValueAxisPosition(ValueAxis axis, IChartDataModel rangeInfo, out double Distance,
        out float Angle)
    {
        ComputePosition(axis, axis.AxisInfoType, axis.Location, axis.Position, axis.LocationCustomValue,
            rangeInfo, out Distance, out Angle);
    }

    /// <summary>
    /// 値軸の起点となるポイントの位置と引かれる線の向きを表すx位置を求めます。
    /// </summary>
    /// <param name="location"></param>
    /// <param name="value"></param>
    /// <param name="Distance">Locationで指定した位置により算出される値</param>
    /// <param name="Angle"></param>
    private static void ComputePosition(Axis axis, AxisInfo.AxisType aIndex, AxisLocation location,
        AxisPosition aPosition, double value, IChartDataModel rangeInfo, out double Distance,
        out float Angle)
    {
        // The inversion flag is computed once; Far and the default case ignore it.
        bool reverse = IsReversed(aIndex, rangeInfo);

        switch (location)
        {
            case AxisLocation.Far:
                // Far is pinned to the far end with a positive sign and is never mirrored.
                Distance = 1;
                Angle = 1;
                break;
            case AxisLocation.Origin:
            case AxisLocation.Value:
                if (aIndex == AxisInfo.AxisType.X)
                {
                    // The X axis always measures against Maximums. Other axes use Minimums only
                    // when the primary axis is an AxisScale2, and fall back to index counting
                    // otherwise.
                    Distance = ComputeScalePosition(rangeInfo.Maximums, aIndex, location, value, rangeInfo);
                }
                else
                {
                    var y = GetPrimaryAxis(rangeInfo);
                    if (y != null && (y is AxisScale2))
                    {
                        Distance = ComputeScalePosition(rangeInfo.Minimums, aIndex, location, value, rangeInfo);
                    }
                    else
                    {
                        Distance = ComputeIndexPosition(rangeInfo, aPosition, value);
                    }
                }
                // Origin and Value always report a negative sign before any mirroring.
                Angle = -1;

                if (reverse)
                {
                    Flip(ref Distance, ref Angle);
                }

                break;
            case AxisLocation.Maximum:
                // Maximum is 1 with sign +1, and Minimum is 0 with sign -1. On a reversed axis
                // Flip swaps them, so Minimum becomes 1 with sign +1.
                Distance = 1;
                Angle = 1;
                if (reverse)
                {
                    Flip(ref Distance, ref Angle);
                }
                break;
            case AxisLocation.Minimum:
                Distance = 0;
                Angle = -1;
                if (reverse)
                {
                    Flip(ref Distance, ref Angle);
                }
                break;
            default:
                // Near and any other location sit at 0 with sign -1 and are never mirrored.
                Distance = 0;
                Angle = -1;
                break;
        }
    }

    /// <summary>
    /// 指定したAxisLocationからの場所のAngleを取得する
    /// </summary>
    /// <param name="position"></param>
    /// <param name="widthTuple"></param>
    /// <param name="AngleLocation"></param>
    /// <param name="flip"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    internal static float ComputeStackOffset(AxisLocation position,
        Tuple<float, float>[] widthTuple, float AngleLocation, bool flip, int index)
    {
        // The sign is +1 when flipped and -1 otherwise.
        var num = flip ? 1 : -1f;
        // An index inside the array takes that entry's Item1. An index equal to the length takes
        // the far edge of the last entry, which is Item1 plus Item2.
        var s1 = index < (widthTuple.Length) ? widthTuple[index].Item1 : widthTuple[index - 1].Item1 + widthTuple[index - 1].Item2;
        switch (position)
        {
            case AxisLocation.Near:
            case AxisLocation.Origin:
            case AxisLocation.Value:
            case AxisLocation.Minimum:
                // Near-side locations add the stacked offset; Far, Maximum and any other location
                // subtract it.
                return AngleLocation + (num * s1);
            case AxisLocation.Far:
            case AxisLocation.Maximum:
                return AngleLocation - (num * s1);
        }
        return AngleLocation - (num * s1);
    }

    private static bool IsReversed(AxisInfo.AxisType aIndex, IChartDataModel rangeInfo)
    {
        var flag = false;
        switch (aIndex)
        {
            case AxisInfo.AxisType.X:
                // X is inverted only when an AxisRange exists and is Inverted. For Y, a
                // logarithmic model uses Scale.Inverted; otherwise only an AxisScale2 primary axis
                // can report inversion. Every other axis type returns false.
                flag = rangeInfo.AxisRange != null && rangeInfo.AxisRange.Inverted;
                break;
            case AxisInfo.AxisType.Y:
                if (rangeInfo.IsLogarithmic)
                {
                    flag = rangeInfo.Scale.Inverted;
                }
                else
                {
                    var y = GetPrimaryAxis(rangeInfo);
                    if (y is AxisScale2)
                    {
                        flag = (y as AxisScale2).Inverted;
                    }
                }
                break;
        }

        return flag;
    }

    private static object GetPrimaryAxis(IChartDataModel rangeInfo)
    {
        // Four concrete model types are tried in turn. Any other type yields null, and callers'
        // type checks treat null as not being an AxisScale2.
        object obj = null;

        if (rangeInfo is CoordinateMapper2D)
        {
            obj = ((CoordinateMapper2D)rangeInfo).PrimaryScale;
        }
        else if (rangeInfo is CoordinateMapper3D)
        {
            obj = ((CoordinateMapper3D)rangeInfo).PrimaryScale;
        }
        else if (rangeInfo is Plot2DTransform)
        {
            obj = ((Plot2DTransform)rangeInfo).XAxis;
        }
        else if (rangeInfo is Plot3DTransform)
        {
            obj = ((Plot3DTransform)rangeInfo).XAxis;
        }
        return obj;
    }

    private static void Flip(ref double dpi, ref float startAngle)
    {
        // Mirrors the distance within [0, 1] and reverses the sign: 0.25 with -1 becomes 0.75 with
        // +1.
        dpi = 1 - dpi;
        startAngle = -startAngle;
    }
    #endregion

    #region 壁のオフセット計算
    /// <summary>
    /// 値軸の位置と、側壁・背面の壁によるオフセットを求めます。
    /// </summary>
    internal static void GetSideWallLayout(IWallSet plotArea, IChartDataModel rangeInfo, ValueAxis axis, out double dpi3,
        out float num, out float angle, out double p, out float space)
    {
        // The distance and sign pass straight through to the caller. This layout pairs the side
        // wall with the back wall, and takes the rotation flag from IsRotationAllowed.
        GetValueAxisPosition(axis, rangeInfo, out dpi3, out num);
        var sw = plotArea.SideWall;
        var lw = plotArea.BackWall;
        var flip = ChartRenderer2.IsRotationAllowed(plotArea as PlotArea);
        var flippedy = ChartRenderer2.IsPlotAreaFacing(plotArea as PlotArea);
        ComputeWallOffsets(sw, lw, flip, flippedy, dpi3, num, out angle, out p, out space);
    }

    private static void ComputeWallOffsets(Wall sw, Wall lw, bool flip, bool flipy, double dpi,
        float num, out float angle, out double p, out float space)
    {
        // Exact comparison with 0 and 1 works because ComputePosition assigns those literals for
        // fixed locations, and Flip maps them onto each other exactly. Interior positions get no
        // wall offset.
        if (dpi == 0)
        {
            if (flipy)
            {
                // On a facing plot area, the side wall width pushes a start-positioned axis
                // outward only when its sign is negative.
                angle = num < 0 ? -GetWallWidth(sw) : 0;
                p = 1;
                space = 0;
            }
            else
            {
                angle = 0;
                if (num < 0)
                {
                    p = 0;
                    // Example: distance 0, not facing, sign -1 gives p 0 and space equal to minus
                    // the back wall width. If flip is false, the block below then turns these into
                    // p 1 and a positive space.
                    space = -GetWallWidth(lw);
                }
                else
                {
                    p = 1;
                    space = 0;
                }
            }
        }
        else if (dpi == 1)
        {
            if (flipy)
            {
                angle = 0;
                if (num < 0)
                {
                    p = 1;
                    space = 0;
                }
                else
                {
                    p = 0;
                    space = -GetWallWidth(lw);
                }
            }
            else
            {
                angle = num > 0 ? GetWallWidth(sw) : 0;
                p = 1;
                space = 0;
            }
        }
        else
        {
            angle = 0;
            space = 0;
            p = 1;
        }

        if (!flip)
        {
            // When flip is false, the depth fraction and the space are both mirrored.
            p = 1 - p;
            space = -space;
        }
    }

    private static float GetWallWidth(Wall wall)
    {
        // A hidden wall adds no offset.
        if (!wall.Visible)
        {
            return 0;
        }

        return wall.Width;
    }
    #endregion

    #region 底面の壁のオフセット計算
    /// <summary>
    /// 軸の位置と、底面・背面の壁によるオフセットを求めます。
    /// </summary>
    internal static void GetIndexWallLayout(IWallSet plotArea, IChartDataModel rangeInfo, IndexAxis index,
        out double dpi3, out float num, out float angle, out double p, out float space)
    {
        // Same as GetSideWallLayout for an index axis, but it pairs the bottom wall with the back
        // wall and takes the rotation flag from IsPlotAreaRotationValid.
        GetIndexAxisPosition(index, rangeInfo, out dpi3, out num);
        var bw = plotArea.BottomWall;
        var lw = plotArea.BackWall;
        var flip = ChartRenderer2.IsPlotAreaRotationValid(plotArea as PlotArea);
        var flippedy = ChartRenderer2.IsPlotAreaFacing(plotArea as PlotArea);
        ComputeWallOffsets(bw, lw, flip, flippedy, dpi3, num, out angle, out p, out space);
    }

    internal static void GetBottomWallLayout(IWallSet plotArea, IChartDataModel rangeInfo, ValueAxis axis, out double dpi3,
        out float num, out float angle, out double p, out float space)
    {
        // Value-axis version of the bottom-wall layout, used when the axis runs along the floor of
        // a 3D plot.
        GetValueAxisPosition(axis, rangeInfo, out dpi3, out num);
        var bw = plotArea.BottomWall;
        var lw = plotArea.BackWall;
        var flip = ChartRenderer2.IsPlotAreaRotationValid(plotArea as PlotArea);
        var flippedy = ChartRenderer2.IsPlotAreaFacing(plotArea as PlotArea);
        ComputeWallOffsets(bw, lw, flip, flippedy, dpi3, num, out angle, out p, out space);
    }
    #endregion
}
