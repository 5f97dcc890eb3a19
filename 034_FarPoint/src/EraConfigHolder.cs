/// <summary>
/// Holds the single shared EraConfiguration that CalendarHelper reads its era settings from.
/// </summary>
internal class EraConfigHolder
{
    public static readonly EraConfiguration Default = new EraConfiguration();
}
