/*
 * Exposes IsRunning, the Start, Pause and Stop calls, and two input methods, Transition and
 * Advance.
 */
using FarPoint.Win;

internal interface IStateMachine
{
    bool IsRunning { get; }

    void Transition(DoublePoint point);

    void Advance(double value, AxisMode mode);

    void Start();

    void Pause();

    void Stop();
}
