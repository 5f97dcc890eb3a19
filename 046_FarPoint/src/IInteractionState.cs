/// <summary>
/// What the view shows while a touch zoom runs: entered at the start of the gesture, moved with
/// each step, started when the new view state has been set, stopped when the real layout has been
/// applied, and reset when the layout of the gesture changes.
/// </summary>
internal interface IInteractionState
{
    void Enter(DoublePoint origin);

    void Move(double zoom, ManipulationBounds translation);

    void Start();

    void Stop();

    void Reset();
}
