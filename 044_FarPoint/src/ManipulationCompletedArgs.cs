/*
 * Holds the cumulative delta, inertial flag and position of a finished manipulation, as built by
 * ManipulationMapper.MapCompleted. MarkCompleted is the only way to set the internal Completed
 * flag, because its setter is private.
 */
using System;

internal class ManipulationCompletedArgs : EventArgs
{
    private Coordinate3D _cumulative;

    private bool _isInertial;

    private DoublePoint _position;

    private bool _completed;

    public Coordinate3D Cumulative => _cumulative;

    public bool IsInertial => _isInertial;

    public DoublePoint Position => _position;

    internal bool Completed {
        get {
            return _completed;
        }
        private set {
            _completed = value;
        }
    }

    public ManipulationCompletedArgs(Coordinate3D cumulative, bool isInertial, DoublePoint position)
    {
        _cumulative = cumulative;
        _isInertial = isInertial;
        _position = position;
    }

    public void MarkCompleted()
    {
        Completed = true;
    }
}
