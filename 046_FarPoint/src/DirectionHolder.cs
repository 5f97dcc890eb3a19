/// <summary>
/// Holds a direction value.
/// </summary>
internal sealed class DirectionHolder
{
    /// <summary>
    /// Left at the enum's default value until code in this assembly assigns it.
    /// </summary>
    internal GrapeCity.Spreadsheet.Direction Direction;

    public DirectionHolder()
    {
    }
}
