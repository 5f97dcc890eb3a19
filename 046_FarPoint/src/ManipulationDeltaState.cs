/*
 * Carries one manipulation step to the pan and zoom controllers: cumulative and per-step changes,
 * the inertial flag, the position and the velocities. It also collects their replies, which are a
 * completion request, a handled mark and optional boundary feedback. TouchEventMapper reads these
 * replies back onto the touch event. The reply flags can only be set to true.
 */
using System;

internal class ManipulationDeltaState : EventArgs
{
    private CoordinateTriple _cumulative;
    private CoordinateTriple _delta;
    private bool _isInertial;
    private DoublePoint _position;
    private TouchVelocities _velocities;
    private bool _completeRequested;
    private bool _handled;
    /// <summary>
    /// Stays null until SetBoundaryFeedback runs; HasValue decides whether ApplyDeltaFeedback
    /// reports anything.
    /// </summary>
    private CoordinateTriple? _boundaryFeedback;

    public ManipulationDeltaState(CoordinateTriple cumulative, CoordinateTriple delta, bool isInertial, DoublePoint position, TouchVelocities velocities)
    {
        this._cumulative = cumulative;
        this._delta = delta;
        this._isInertial = isInertial;
        this._position = position;
        this._velocities = velocities;
        this.CompleteRequested = false;
    }

    public CoordinateTriple Cumulative
    {
        get
        {
            return this._cumulative;
        }
    }

    public CoordinateTriple Delta
    {
        get
        {
            return this._delta;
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

    public TouchVelocities Velocities
    {
        get
        {
            return this._velocities;
        }
    }

    internal bool CompleteRequested
    {
        get
        {
            return this._completeRequested;
        }
        private set
        {
            this._completeRequested = value;
        }
    }

    internal bool Handled
    {
        get
        {
            return this._handled;
        }
        private set
        {
            this._handled = value;
        }
    }

    internal CoordinateTriple? BoundaryFeedback
    {
        get
        {
            return this._boundaryFeedback;
        }
        private set
        {
            this._boundaryFeedback = value;
        }
    }

    public void RequestComplete()
    {
        this.CompleteRequested = true;
    }

    public void MarkHandled()
    {
        this.Handled = true;
    }

    /// <summary>
    /// Uses the same layout as TouchEventMapper.ToTriple: translation in Origin, scale in X,
    /// rotation in Y and expansion in Z. Only Origin is read back, cut to whole units.
    /// </summary>
    internal void SetBoundaryFeedback(ManipulationBounds translation, double rotation, double scale, double expansion)
    {
        this.BoundaryFeedback = new CoordinateTriple?(new CoordinateTriple()
        {
            Origin = translation,
            Y = rotation,
            X = scale,
            Z = expansion
        });
    }
}
