/// <summary>
/// The component of a manipulation whose velocity is asked for.
/// </summary>
internal enum MotionAxis
{
    LinearX,
    LinearY,
    Angular,
    Expansion
}
