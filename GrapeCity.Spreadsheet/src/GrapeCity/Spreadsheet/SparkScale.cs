namespace GrapeCity.Spreadsheet
{
    /// <summary>How the axis bound of a sparkline group is set: per sparkline, shared by the group, or a given value.</summary>
    public enum SparkScale
    {
        Individual = 0,
        Group = 1,
        CustomValue = 2,
    }
}
