/*
 * Carries one ViewState, an offset and a zoom, from a ZoomAnimator frame to ViewChanged handlers.
 */
using System;

internal class ViewChangedEventArgs : EventArgs
{
    private ViewState _state;

    public ViewChangedEventArgs(ViewState state)
    {
        this.State = state;
    }

    public ViewState State
    {
        get
        {
            return this._state;
        }
        private set
        {
            this._state = value;
        }
    }
}
