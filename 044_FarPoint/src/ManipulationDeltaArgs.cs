/*
 * Carries one manipulation delta from ManipulationMapper.MapDelta to handlers and back. Handlers
 * call RequestComplete or SetBoundaryFeedback, and ManipulationMapper.ApplyDelta copies those
 * requests onto the platform event. The request flags change only through these methods, since
 * their setters are private.
 */
using System;

internal class ManipulationDeltaArgs : EventArgs
{
    private Coordinate3D _cumulative;

    private Coordinate3D _delta;

    private bool _isInertial;

    private DoublePoint _position;

    private FormulaParser _velocities;

    private bool _completeRequested;

    private bool _stopInertiaRequested;

    /// <summary>
    /// Null until SetBoundaryFeedback runs. ApplyDelta reports only its Mode components, cast to
    /// int.
    /// </summary>
    private Coordinate3D? _boundaryFeedback;

    public Coordinate3D Cumulative => _cumulative;

    public Coordinate3D Delta => _delta;

    public bool IsInertial => _isInertial;

    public DoublePoint Position => _position;

    public FormulaParser Velocities => _velocities;

    internal bool CompleteRequested {
        get {
            return _completeRequested;
        }
        private set {
            _completeRequested = value;
        }
    }

    internal bool StopInertiaRequested {
        get {
            return _stopInertiaRequested;
        }
        private set {
            _stopInertiaRequested = value;
        }
    }

    internal Coordinate3D? BoundaryFeedback {
        get {
            return _boundaryFeedback;
        }
        private set {
            _boundaryFeedback = value;
        }
    }

    public ManipulationDeltaArgs(Coordinate3D cumulative, Coordinate3D delta, bool isInertial, DoublePoint position, FormulaParser velocities)
    {
        _cumulative = cumulative;
        _delta = delta;
        _isInertial = isInertial;
        _position = position;
        _velocities = velocities;
        CompleteRequested = false;
    }

    public void RequestComplete()
    {
        CompleteRequested = true;
    }

    public void RequestStopInertia()
    {
        StopInertiaRequested = true;
    }

    /// <summary>
    /// Rotation goes into Vertical, scale into Horizontal and expansion into Depth. This is the
    /// same field layout that ManipulationMapper.ToCoordinate uses.
    /// </summary>
    internal void SetBoundaryFeedback(AxisMode translation, double rotation, double scale, double expansion)
    {
        BoundaryFeedback = new Coordinate3D {
            Mode = translation,
            Vertical = rotation,
            Horizontal = scale,
            Depth = expansion
        };
    }
}
