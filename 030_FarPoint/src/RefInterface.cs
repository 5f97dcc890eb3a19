/// <summary>
/// Declares internal contracts that the chart code works through: label number formats, name lists,
/// category series data built on IChartDataHost with holders for category names and values, wall
/// sets, layout elements, axis data models and bounds holders. None of them carries code, so each
/// implementer supplies the behaviour. IChartDataModel pairs list-based scale data with conversions
/// between data values and display coordinates.
/// </summary>
internal interface ILabelNumberFormat
{
    string LabelNumberFormat { get; set; }
}

internal interface IStringArrayProvider
{
    string[] GetNames();
}

/// <summary>
/// ChartType is typed as BorderStyleKind, so callers compare it against that enum's members.
/// </summary>
internal interface ICategorySeriesData : IChartDataHost
{
    BorderStyleKind ChartType { get; }
    IDataSourceHolder CategoryNames { get; }
    IDataSourceHolder Values { get; }
}

internal interface IDataSourceHolder
{
    object DataSource { get; }
}

internal interface IWallSet
{
    FarPoint.Win.Chart.Wall BackWall { get; set; }
    FarPoint.Win.Chart.Wall SideWall { get; set; }
    FarPoint.Win.Chart.Wall BottomWall { get; set; }
}

internal interface ILayoutElement
{
    PaddedTextElement GetOwner();
    PaddedTextElement GetBounds();

    System.Drawing.SizeF MeasureSize();
    System.Drawing.PointF GetLocation();
}

internal interface IChartDataModel
{
    System.Collections.Generic.List<double> Minimums { get; }
    System.Collections.Generic.List<double> Maximums { get; }
    System.Collections.Generic.List<double> Ticks { get; }
    System.Collections.Generic.List<double> Steps { get; }
    System.Collections.Generic.List<double> Points { get; }

    bool IsLogarithmic { get; }
    AxisScale Scale { get; }
    AxisScale2 AxisRange { get; }
    bool IsReversed { get; }
    double Origin { get; }
    double Interval { get; }

    /// <summary>
    /// ToPixels, ToDisplayX and ToDisplayY turn data values into float display positions, each with
    /// an overload that adds a bool flag; ToValueX and ToValueY map float positions back.
    /// </summary>
    float ToPixels(double value);
    float ToPixels(double value, bool flag);

    float ToDisplayX(double value);
    float ToDisplayX(double value, bool flag);

    float ToDisplayY(double value);
    float ToDisplayY(double value, bool flag);

    float ToValueX(float value);
    float ToValueY(float value);
}

internal interface IBoundsHolder
{
    bool IsVisible { get; set; }
    System.Drawing.RectangleF Bounds { get; set; }
}
