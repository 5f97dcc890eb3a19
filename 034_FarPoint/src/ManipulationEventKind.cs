/// <summary>
/// The manipulation events a processor hands to its filter for routing.
/// </summary>
internal enum ManipulationEventKind
{
    Starting,
    Started,
    Delta,
    InertiaStarting,
    Completed
}
