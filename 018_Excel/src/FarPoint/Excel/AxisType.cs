namespace FarPoint.Excel
{
    /// <summary>The axes of a chart: category (X), value (Y) and series (Z). Primary and Secondary name the axis group an axis belongs to.</summary>
    public enum AxisType
    {
        CategoryAxis = 0,
        ValueAxis = 1,
        SeriesAxis = 2,
        Primary = 0,
        Secondary = 1,
    }
}
