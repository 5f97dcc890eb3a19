/*
 * Turns pan gestures into viewport offset changes. Manipulate applies each delta, FinishZoom
 * settles the view at once or through a ZoomAnimator, and ApplyInertia sizes the inertia
 * deceleration. CaptureAnchor seeds _offset, the unclamped offset that Manipulate keeps adjusting,
 * while the context's CurrentRange receives the resolved, dampened version. The first sizeable
 * cumulative movement picks an axis lock via DetectCorner, and that lock holds until Reset. Two
 * DirectionTrackers record the direction on each axis for the final resolve. Animator frames go
 * through the same resolve-and-dampen path, and the animator's Finished raises Completed.
 */
using System;
using System.ComponentModel;
using System.Threading;

internal class ManipulationController
{
    /// <summary>
    /// Reports the current sign of movement on one axis. It flips only after at least 10 units of
    /// opposite movement have built up, and any movement in the current direction clears that
    /// built-up amount.
    /// </summary>
    public class DirectionTracker
    {
        private const double SwitchThreshold = 10.0;

        /// <summary>
        /// Null until the first nonzero value arrives; while it is null, Direction is 0.
        /// </summary>
        private bool? _positive;

        private double _accumulated;

        public double Direction {
            get {
                if (!_positive.HasValue) {
                    return 0.0;
                }
                if (_positive.Value) {
                    return 1.0;
                }
                return -1.0;
            }
        }

        /// <summary>
        /// Zero values are ignored. Example: after +3, the values -4 and then -7 add up to 11,
        /// which reaches 10 and flips the sign to negative. The sequence -4, +1, -7 does not flip
        /// it, because the +1 resets the total and -7 alone stays below 10.
        /// </summary>
        public void Accumulate(double value)
        {
            if (value != 0.0) {
                if (!_positive.HasValue) {
                    _positive = value >= 0.0;
                    _accumulated = 0.0;
                }
                else if (_positive.Value && value >= 0.0 || (!_positive.Value && value < 0.0)) {
                    _accumulated = 0.0;
                }
                else {
                    _accumulated += Math.Abs(value);
                    if (_accumulated >= SwitchThreshold) {
                        _positive = !_positive.Value;
                        _accumulated = 0.0;
                    }
                }
            }
        }

        public void ResetAccumulator()
        {
            _positive = null;
            _accumulated = 0.0;
        }
    }

    /// <summary>
    /// Used in two places: as the millisecond limit on inertial steps in Manipulate, and as the
    /// second argument to ZoomMath.ComputeAdjustedValue in Dampen.
    /// </summary>
    private const double Threshold = 200.0;

    private IFormulaContext _context;

    private IStateMachine _stateMachine;

    /// <summary>
    /// Unclamped offset built up from deltas. It may lie outside what ResolveReference accepts, and
    /// that difference comes back as overflow.
    /// </summary>
    private AxisMode _offset;

    /// <summary>
    /// Corner2.TopLeft means no lock has been chosen yet. TopRight makes ApplyLock zero p_b,
    /// BottomLeft makes it zero p_a, and BottomRight passes both components through.
    /// </summary>
    private Corner2 _lock;

    /// <summary>
    /// TickCount at the first inertial step that reaches the timing check; 0 means it has not been
    /// recorded yet.
    /// </summary>
    private int _startTicks;

    /// <summary>
    /// Set by ApplyInertia. An inertial velocity on a nonzero axis whose magnitude is below this
    /// limit ends the step with ExportScope.Range.
    /// </summary>
    private AxisMode _inertiaLimit;

    private readonly DirectionTracker _horizontalTracker = new DirectionTracker();

    private readonly DirectionTracker _verticalTracker = new DirectionTracker();

    private ZoomAnimator _animator;

    private EventHandler _completed;

    public ManipulationController(IFormulaContext context, IStateMachine stateMachine)
    {
        _stateMachine = stateMachine;
        _context = context;
        _animator = new ZoomAnimator(_context);
        _animator.FrameUpdated += OnAnimatorFrame;
        _animator.Finished += OnAnimatorFinished;
    }

    /// <summary>
    /// Cancels any animation, clears the lock and resets both trackers, so the next gesture chooses
    /// its lock and directions afresh. It leaves _offset and _inertiaLimit as they are.
    /// </summary>
    public void Reset()
    {
        if (_animator.IsAnimating) {
            _animator.Stop(cancel: true);
        }
        _startTicks = 0;
        _lock = Corner2.TopLeft;
        _horizontalTracker.ResetAccumulator();
        _verticalTracker.ResetAccumulator();
    }

    public void CaptureAnchor()
    {
        _offset = _context.CurrentRange.Offset;
    }

    /// <summary>
    /// The return value depends on the stage. Selection means cumulative movement is still under 4
    /// on both axes with no lock. Workbook means movement is larger but DetectCorner found no lock.
    /// Sheet is a normal applied step. Range stops inertia when velocity falls under _inertiaLimit
    /// or inertia has run longer than 200 ms.
    /// </summary>
    public ExportScope Manipulate(ManipulationDeltaArgs args, out AxisMode overflow)
    {
        AxisMode delta = args.Delta.Mode;
        overflow = default(AxisMode);
        // Example: cumulative movement (3, -2) leaves the gesture unlocked and unapplied, while
        // (5, 1) goes on to lock detection.
        if (_lock == Corner2.TopLeft && Math.Abs(args.Cumulative.Mode.p_a) < 4.0 && Math.Abs(args.Cumulative.Mode.p_b) < 4.0) {
            return ExportScope.Selection;
        }
        if (_lock == Corner2.TopLeft) {
            _lock = DetectCorner(args.Cumulative.Mode);
            if (_lock == Corner2.TopLeft) {
                return ExportScope.Workbook;
            }
        }
        delta = ApplyLock(delta);
        // Directions are tracked only while the context rejects _offset as a valid reference.
        if (!_context.IsValidReference(_offset)) {
            _horizontalTracker.Accumulate(delta.p_a);
            _verticalTracker.Accumulate(delta.p_b);
        }
        // Converts the screen delta into offset units, scaled by MaximumValue and divided by zoom.
        // At zoom 2, a drag moves the offset half as far as the same drag at zoom 1, and in the
        // opposite sign.
        _offset -= delta * _context.MaximumValue / _context.CurrentRange.Zoom;
        AxisMode resolved = _context.ResolveReference(_offset, out overflow);
        // When CalcMode is Visible, the view is shifted back by the dampened overflow, so it moves
        // only part of the way past the limit. In every other mode, resolved is used unchanged.
        if (_context.CalcMode == Visibility.Visible) {
            resolved.p_a -= Dampen(overflow.p_a);
            resolved.p_b -= Dampen(overflow.p_b);
        }
        _context.CurrentRange = new ViewportState(resolved, _context.CurrentRange.Zoom);
        if (!args.IsInertial) {
            return ExportScope.Sheet;
        }
        AxisMode velocity = args.Velocities.p_a;
        if ((velocity.p_a != 0.0 && Math.Abs(velocity.p_a) < Math.Abs(_inertiaLimit.p_a)) || (velocity.p_b != 0.0 && Math.Abs(velocity.p_b) < Math.Abs(_inertiaLimit.p_b))) {
            return ExportScope.Range;
        }
        if (overflow.p_e) {
            return ExportScope.Sheet;
        }
        double elapsed;
        // The first inertial step to get here starts the clock and counts as 1 ms elapsed.
        if (_startTicks == 0) {
            _startTicks = Environment.TickCount;
            elapsed = 1.0;
        }
        else {
            elapsed = Environment.TickCount - _startTicks;
        }
        if (elapsed > Threshold) {
            return ExportScope.Range;
        }
        return ExportScope.Sheet;
    }

    /// <summary>
    /// Resolves the view toward the directions the trackers last reported. With animation it starts
    /// from _offset; without it, it starts from CurrentRange and applies the result at once.
    /// Returns Workbook when no lock was ever chosen, and Range otherwise.
    /// </summary>
    public ExportScope FinishZoom(bool animate)
    {
        if (animate) {
            _animator.Start(_context.CurrentRange.Zoom, _offset, new AxisMode(_horizontalTracker.Direction, _verticalTracker.Direction));
        }
        else {
            ViewportState value = _context.ResolveRange(_context.CurrentRange, new AxisMode(_horizontalTracker.Direction, _verticalTracker.Direction));
            _context.CurrentRange = value;
        }
        if (_lock == Corner2.TopLeft) {
            return ExportScope.Workbook;
        }
        return ExportScope.Range;
    }

    /// <summary>
    /// Does nothing without a lock or while _offset is a valid reference. Otherwise it projects
    /// travel as m_u(velocity)/2/MinimumValue and resolves where that travel would land. It then
    /// compares the room actually available with the travel, and finally sets the deceleration to
    /// MinimumValue.
    /// </summary>
    public void ApplyInertia(InertiaStartingArgs args)
    {
        if (_lock == Corner2.TopLeft || _context.IsValidReference(_offset)) {
            return;
        }
        double minimum = _context.MinimumValue;
        AxisMode velocity = ApplyLock(args.Velocities.p_a);
        AxisMode travel = AxisMode.m_u(velocity) / 2.0 / minimum;
        ViewportState value = _context.ResolveRange(new ViewportState(_offset - travel / _context.CurrentRange.Zoom, _context.CurrentRange.Zoom), velocity);
        AxisMode available = (_offset - value.Offset) * _context.CurrentRange.Zoom;
        AxisMode excess = available - travel;
        // A sign mismatch on either axis clears the limit to zero, and this includes a zero excess
        // against a nonzero velocity. With a zero limit, the velocity check in Manipulate can
        // never be true.
        if (Math.Sign(excess.p_a) != Math.Sign(velocity.p_a) || Math.Sign(excess.p_b) != Math.Sign(velocity.p_b)) {
            _inertiaLimit = default(AxisMode);
        }
        else {
            _inertiaLimit = AxisMode.m_w(excess * minimum * 2.0);
        }
        args.TranslationBehavior.p_a = _context.MinimumValue;
    }

    private void OnAnimatorFinished(object sender, CancelEventArgs e)
    {
        OnCompleted();
    }

    /// <summary>
    /// Takes the animator's offset as the new _offset and runs it through the same
    /// resolve-and-dampen steps as Manipulate, keeping the zoom unchanged.
    /// </summary>
    private void OnAnimatorFrame(object sender, ZoomEventArgs2 e)
    {
        _offset = e.State.Offset;
        AxisMode overflow;
        AxisMode resolved = _context.ResolveReference(_offset, out overflow);
        if (_context.CalcMode == Visibility.Visible) {
            resolved.p_a -= Dampen(overflow.p_a);
            resolved.p_b -= Dampen(overflow.p_b);
        }
        _context.CurrentRange = new ViewportState(resolved, _context.CurrentRange.Zoom);
    }

    private AxisMode ApplyLock(AxisMode value)
    {
        if (_lock == Corner2.TopRight) {
            value.p_b = 0.0;
        }
        else if (_lock == Corner2.BottomLeft) {
            value.p_a = 0.0;
        }
        return value;
    }

    /// <summary>
    /// Applies ComputeAdjustedValue to the magnitude with Threshold 200 and then restores the sign,
    /// so -x gives minus the result for x.
    /// </summary>
    private double Dampen(double value)
    {
        return ZoomMath.ComputeAdjustedValue(Math.Abs(value), Threshold) * Math.Sign(value);
    }

    /// <summary>
    /// Returns TopLeft when p_e is set. Mode0 never locks. Mode1 locks to TopRight once |p_a|
    /// exceeds 4, and Mode2 locks to BottomLeft once |p_b| exceeds 4. Mode3 picks TopRight when
    /// |p_a/p_b| is above 1. Mode4 adds BottomRight for ratios from 0.5 to 2, so (9, 3), with ratio
    /// 3, gives TopRight.
    /// </summary>
    private Corner2 DetectCorner(AxisMode translation)
    {
        if (translation.p_e) {
            return Corner2.TopLeft;
        }
        switch (_context.CalcSettings) {
        case PrintMode.Mode0:
            return Corner2.TopLeft;
        case PrintMode.Mode1:
            if (!(Math.Abs(translation.p_a) <= 4.0)) {
                return Corner2.TopRight;
            }
            return Corner2.TopLeft;
        case PrintMode.Mode2:
            if (!(Math.Abs(translation.p_b) <= 4.0)) {
                return Corner2.BottomLeft;
            }
            return Corner2.TopLeft;
        case PrintMode.Mode3: {
            // When p_b is zero, the ratio is infinity, which gives TopRight.
            double ratio2 = Math.Abs(translation.p_a / translation.p_b);
            if (ratio2 > 1.0) {
                return Corner2.TopRight;
            }
            return Corner2.BottomLeft;
        }
        case PrintMode.Mode4: {
            double ratio = Math.Abs(translation.p_a / translation.p_b);
            if (ratio > 2.0 || double.IsNaN(ratio)) {
                return Corner2.TopRight;
            }
            if (ratio <= 2.0 && ratio >= 0.5) {
                return Corner2.BottomRight;
            }
            return Corner2.BottomLeft;
        }
        default:
            return Corner2.TopLeft;
        }
    }

    /// <summary>
    /// Subscribing swaps the delegate with Interlocked.CompareExchange and retries whenever another
    /// change landed in between.
    /// </summary>
    public event EventHandler Completed {
        add {
            EventHandler eventHandler = _completed;
            EventHandler eventHandler2;
            do {
                eventHandler2 = eventHandler;
                EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
                eventHandler = Interlocked.CompareExchange(ref _completed, value2, eventHandler2);
            }
            while (eventHandler != eventHandler2);
        }
        remove {
            EventHandler eventHandler = _completed;
            EventHandler eventHandler2;
            do {
                eventHandler2 = eventHandler;
                EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
                eventHandler = Interlocked.CompareExchange(ref _completed, value2, eventHandler2);
            }
            while (eventHandler != eventHandler2);
        }
    }

    private void OnCompleted()
    {
        _completed?.Invoke(this, EventArgs.Empty);
    }
}
