using System;

/// <summary>
/// The start of a touch manipulation as the engine sees it; the engine may ask to complete it at
/// once or mark it handled, which stops the manipulation.
/// </summary>
internal sealed class StartingState : EventArgs
{
    public StartingState(DoublePoint position)
    {
        Position = position;
    }

    public DoublePoint Position { get; }

    internal bool CompleteRequested { get; private set; }

    internal bool Handled { get; private set; }

    public void RequestComplete()
    {
        CompleteRequested = true;
    }

    public void MarkHandled()
    {
        Handled = true;
    }
}
