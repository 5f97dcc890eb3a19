/// <summary>
/// Base of the axis settings of a chart read from or written to a file (value, category and series
/// axes of chartex.cs), so that the readers can keep the axes of a chart in one list.
/// </summary>
internal abstract class AxisBase
{
}
