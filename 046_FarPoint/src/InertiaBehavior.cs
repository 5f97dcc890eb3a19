/// <summary>
/// How the translation inertia of a manipulation slows down: the deceleration the engine asks for,
/// in pixels per square millisecond.
/// </summary>
internal sealed class InertiaBehavior
{
    public double DesiredDeceleration { get; set; }
}
