/// <summary>
/// Stage of a touch manipulation: no contact, contacts down but no gesture yet, a running
/// gesture, and inertia after the fingers have lifted.
/// </summary>
internal enum ManipulationState
{
    Idle,
    Starting,
    Manipulating,
    Inertia
}
