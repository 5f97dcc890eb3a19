/*
 * Carries one animation frame's viewport state from ZoomAnimator to FrameUpdated handlers.
 */
using System;

internal class ZoomEventArgs2 : EventArgs
{
    private ViewportState _state;

    public ViewportState State {
        get {
            return _state;
        }
        private set {
            _state = value;
        }
    }

    public ZoomEventArgs2(ViewportState state)
    {
        State = state;
    }
}
