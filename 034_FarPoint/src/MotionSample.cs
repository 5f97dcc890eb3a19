/// <summary>
/// Record of one processed step: elapsed ticks plus translation, rotation and expansion deltas.
/// </summary>
internal class MotionSample
{
    internal long elapsedTicks;
    internal int translationX;
    internal int translationY;
    internal double rotation;
    internal double expansion;
}
