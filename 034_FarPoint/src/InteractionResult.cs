/// <summary>
/// What the current touch interaction amounts to: nothing yet, a mouse-like move, a
/// manipulation, or contacts lifted.
/// </summary>
internal enum InteractionResult
{
    None,
    Move,
    Manipulation,
    Up
}
