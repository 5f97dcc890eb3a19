using System;

/// <summary>
/// A touch manipulation that has started; the engine may ask to complete it.
/// </summary>
internal sealed class StartedState : EventArgs
{
    public StartedState(DoublePoint position)
    {
        Position = position;
    }

    public DoublePoint Position { get; }

    internal bool CompleteRequested { get; private set; }

    public void RequestComplete()
    {
        CompleteRequested = true;
    }
}
