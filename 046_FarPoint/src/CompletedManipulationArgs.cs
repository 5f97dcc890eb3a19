/*
 * Carries a finished manipulation's cumulative change, inertial flag and position, as built by
 * TouchEventMapper.ToCompleted, plus a completion flag that handlers can set but cannot clear.
 */
using System;

internal class CompletedManipulationArgs : EventArgs
{
    private CoordinateTriple _cumulative;
    private bool _isInertial;
    private DoublePoint _position;
    private bool _isCompleted;

    public CompletedManipulationArgs(CoordinateTriple cumulative, bool isInertial, DoublePoint position)
    {
        this._cumulative = cumulative;
        this._isInertial = isInertial;
        this._position = position;
    }

    public CoordinateTriple Cumulative
    {
        get
        {
            return this._cumulative;
        }
    }

    public bool IsInertial
    {
        get
        {
            return this._isInertial;
        }
    }

    public DoublePoint Position
    {
        get
        {
            return this._position;
        }
    }

    internal bool IsCompleted
    {
        get
        {
            return this._isCompleted;
        }
        private set
        {
            this._isCompleted = value;
        }
    }

    /// <summary>
    /// The setter is private and only this method reaches it, so once a handler marks the event it
    /// stays marked.
    /// </summary>
    public void MarkCompleted()
    {
        this.IsCompleted = true;
    }
}
