/*
 * Drives pinch zoom. BeginManipulation records the starting zoom, offset and pinch origin, and
 * ProcessDelta turns each cumulative scale and translation into a damped zoom and display offset
 * for the state machine. EndManipulation either animates to a resolved view or commits it
 * directly. ComputeDisplayOffset and ComputeViewOffset convert between the two offset kinds,
 * adjusting for frozenSize and correction. A commit writes CurrentRange, starts the state machine
 * and may wait for a refresh that pauses it and raises Changed. BeginManipulation must come first,
 * because every formula uses the recorded initial zoom.
 */
using System;
using System.ComponentModel;
using System.Threading;

internal class ScaleManipulator
{
    /// <summary>
    /// Passed to ComputeAdjustedValue to damp the part of a pinch that ResolveNumber reports as out
    /// of range.
    /// </summary>
    private static double ZoomDamping = 0.5;

    private IFormulaContext _context;

    private IStateMachine _stateMachine;

    private double _initialZoom;

    private DoublePoint _origin;

    private AxisMode _initialOffset;

    private double _currentZoom;

    private AxisMode _currentOffset;

    /// <summary>
    /// The last cumulative translation that did not have p_e set. EndManipulation passes it to the
    /// animator as the resolve direction.
    /// </summary>
    private AxisMode _lastTranslation;

    private ZoomAnimator _animator;

    private EventHandler _changed;

    public ScaleManipulator(IFormulaContext context, IStateMachine stateMachine)
    {
        _context = context;
        _stateMachine = stateMachine;
        _animator = new ZoomAnimator(_context);
        _animator.FrameUpdated += OnAnimatorFrame;
        _animator.Finished += OnAnimatorFinished;
    }

    public void StopAnimation()
    {
        if (_animator.IsAnimating) {
            _animator.Stop(cancel: true);
        }
    }

    public void BeginManipulation(DoublePoint origin)
    {
        _initialOffset = _context.CurrentRange.Offset;
        _initialZoom = (_currentZoom = _context.CurrentRange.Zoom);
        _origin = origin;
        _stateMachine.Transition(_origin);
    }

    /// <summary>
    /// Always returns Sheet. ratio stays 0 unless the cumulative scale differs from one, in which
    /// case it is the value ResolveNumber reported. Because the inputs are cumulative, each call
    /// recomputes from the state BeginManipulation saved rather than adding to the previous step.
    /// </summary>
    public ExportScope ProcessDelta(ManipulationDeltaArgs args, out double ratio)
    {
        using (TraceScope.BeginScope("OnManipulationDelta", args.Cumulative.Horizontal, args.Cumulative.Mode, args.Position)) {
            ratio = 0.0;
            if (!args.Cumulative.Mode.p_e) {
                _lastTranslation = args.Cumulative.Mode;
            }
            if (!DoubleMath.IsOne(args.Cumulative.Horizontal)) {
                _currentZoom = ComputeZoom(args.Cumulative.Horizontal, out ratio);
            }
            _currentOffset = ConstrainOffset(args.Cumulative.Mode);
            _stateMachine.Advance(_currentZoom, _currentOffset);
            return ExportScope.Sheet;
        }
    }

    /// <summary>
    /// Mode0 ignores the drag and keeps the current range's offset. Mode1 follows the drag only on
    /// p_a and Mode2 only on p_b, each round-tripped through the view offset back to a display
    /// offset. Mode3 and Mode4 pass the translation through unchanged, and any other mode throws.
    /// </summary>
    private AxisMode ConstrainOffset(AxisMode translation)
    {
        switch (_context.CalcSettings) {
        case PrintMode.Mode0: {
            AxisMode fixedOffset = new AxisMode(_context.CurrentRange.OffsetX, _context.CurrentRange.OffsetY);
            return ComputeDisplayOffset(fixedOffset);
        }
        case PrintMode.Mode1: {
            AxisMode horizontalOffset = ComputeViewOffset(translation);
            horizontalOffset.p_b = _context.CurrentRange.OffsetY;
            return ComputeDisplayOffset(horizontalOffset);
        }
        case PrintMode.Mode2: {
            AxisMode verticalOffset = ComputeViewOffset(translation);
            verticalOffset.p_a = _context.CurrentRange.OffsetX;
            return ComputeDisplayOffset(verticalOffset);
        }
        case PrintMode.Mode3:
        case PrintMode.Mode4:
            return translation;
        default:
            throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// With animation, it starts from the view offset of the last display offset, using
    /// _lastTranslation as the direction. Without animation, it commits at once and waits for a
    /// refresh.
    /// </summary>
    public void EndManipulation(bool animate)
    {
        if (animate) {
            _animator.Start(_currentZoom, ComputeViewOffset(_currentOffset), _lastTranslation);
        }
        else {
            UpdateDisplay(true);
        }
    }

    /// <summary>
    /// Example: initial zoom 2 and scale 3 request zoom 6, and ResolveNumber returns the allowed
    /// zoom and a ratio. When the ratio is above 1, the allowed zoom is multiplied by 1 +
    /// ComputeAdjustedValue(ratio - 1, 0.5). Otherwise it is multiplied by 1 -
    /// ComputeAdjustedValue(1 - ratio, 0.5).
    /// </summary>
    private double ComputeZoom(double scale, out double ratio)
    {
        double requested = _initialZoom * scale;
        double resolved = _context.ResolveNumber(requested, out ratio);
        if (ratio > 1.0) {
            return (1.0 + ZoomMath.ComputeAdjustedValue(ratio - 1.0, ZoomDamping)) * resolved;
        }
        return (1.0 - ZoomMath.ComputeAdjustedValue(1.0 - ratio, ZoomDamping)) * resolved;
    }

    /// <summary>
    /// Commits _currentZoom and the view offset to CurrentRange and starts the state machine. When
    /// refresh is true, OnRefreshed runs on the context's refresh, pausing the machine and raising
    /// Changed.
    /// </summary>
    private void UpdateDisplay(bool refresh)
    {
        using (TraceScope scope = TraceScope.BeginScope("UpdateDisplay", _origin, _initialOffset, _currentOffset)) {
            AxisMode offset = ComputeViewOffset(_currentOffset);
            scope.Values["zoomOffset"] = offset;
            _context.CurrentRange = new ViewportState(offset, _currentZoom);
            _stateMachine.Start();
            if (refresh) {
                _context.AddRefreshHandler(OnRefreshed);
            }
        }
    }

    /// <summary>
    /// When e.Cancel is true, the view is committed without registering for a refresh, so Changed
    /// is not raised on that path.
    /// </summary>
    private void OnAnimatorFinished(object sender, CancelEventArgs e)
    {
        UpdateDisplay(!e.Cancel);
    }

    /// <summary>
    /// Animator frames carry view offsets, so each one is converted back into a display offset
    /// before it reaches the state machine.
    /// </summary>
    private void OnAnimatorFrame(object sender, ZoomEventArgs2 e)
    {
        _currentZoom = e.State.Zoom;
        _currentOffset = ComputeDisplayOffset(e.State.Offset);
        _stateMachine.Advance(_currentZoom, _currentOffset);
    }

    /// <summary>
    /// The inverse of ComputeViewOffset for the same zooms. Example with no frozen sizes and no
    /// zoom change: initial offset 100, zoom 2 and view offset 80 give (100 - 80) * 2 = 40, and
    /// ComputeViewOffset maps 40 back to 100 - 40/2 = 80.
    /// </summary>
    private AxisMode ComputeDisplayOffset(AxisMode offset)
    {
        AxisMode origin = new AxisMode(_origin.p_a, _origin.p_b);
        // Equals 1/_initialZoom - 1/_currentZoom, so zooming from 1 to 2 gives 0.5.
        double zoomChange = (_currentZoom - _initialZoom) / _currentZoom / _initialZoom;
        AxisMode frozenSize = default(AxisMode);
        AxisMode correction = default(AxisMode);
        // These loops total sizes reported by the context: up to LastColumn on p_a, and up to
        // FirstColumn on p_b. The final formula multiplies the total by zoomChange.
        for (int i = 0; i < _context.LastColumn; i++) {
            frozenSize.p_a += _context.GetColumnWidth(i - 1);
            frozenSize.p_a += _context.GetRowHeight(i);
        }
        frozenSize.p_a += _context.GetColumnWidth(_context.LastColumn - 1);
        // When IsEnabled is set and LastColumn equals LastRow - ColumnSpan - 1, the trailing sizes
        // become a negative correction. That correction is scaled by the relative change (current
        // - initial) / initial, for example 0.5 when zooming from 2 to 3.
        if (_context.IsEnabled) {
            if (_context.LastColumn == _context.LastRow - _context.ColumnSpan - 1) {
                double trailingSize = 0.0;
                for (int index = _context.LastRow - 1; index > _context.LastColumn; index--) {
                    trailingSize -= _context.GetColumnWidth(index);
                    trailingSize -= _context.GetRowHeight(index);
                }
                correction.p_a = trailingSize * (_currentZoom - _initialZoom) / _initialZoom;
            }
            frozenSize.p_a += _context.GetRowHeight(_context.LastColumn);
        }
        else if (_context.LastColumn == _context.RowSpan) {
            correction.p_a = frozenSize.p_a * (_currentZoom - _initialZoom) / _initialZoom;
        }
        for (int j = 0; j < _context.FirstColumn; j++) {
            frozenSize.p_b += _context.GetColumnLeft(j - 1);
            frozenSize.p_b += _context.GetRowTop(j);
        }
        frozenSize.p_b += _context.GetColumnLeft(_context.FirstColumn - 1);
        if (_context.FirstColumn == _context.RowOffset) {
            correction.p_b = frozenSize.p_b * (_currentZoom - _initialZoom) / _initialZoom;
        }
        AxisMode displayOffset = (origin / _initialZoom - frozenSize * zoomChange + _initialOffset - offset) * _currentZoom + correction;
        return displayOffset - origin;
    }

    /// <summary>
    /// Maps a display offset to a view offset around _origin. With no frozen sizes and a zero
    /// display offset, the result plus origin/_currentZoom equals _initialOffset +
    /// origin/_initialZoom. This keeps the content under the pinch origin in place.
    /// </summary>
    private AxisMode ComputeViewOffset(AxisMode offset)
    {
        AxisMode origin = new AxisMode(_origin.p_a, _origin.p_b);
        AxisMode shifted = origin + offset;
        double zoomChange = (_currentZoom - _initialZoom) / _currentZoom / _initialZoom;
        AxisMode frozenSize = default(AxisMode);
        AxisMode correction = default(AxisMode);
        for (int i = 0; i < _context.LastColumn; i++) {
            frozenSize.p_a += _context.GetColumnWidth(i - 1);
            frozenSize.p_a += _context.GetRowHeight(i);
        }
        frozenSize.p_a += _context.GetColumnWidth(_context.LastColumn - 1);
        if (_context.IsEnabled) {
            if (_context.LastColumn == _context.LastRow - _context.ColumnSpan - 1) {
                double trailingSize = 0.0;
                for (int index = _context.LastRow - 1; index > _context.LastColumn; index--) {
                    trailingSize -= _context.GetColumnWidth(index);
                    trailingSize -= _context.GetRowHeight(index);
                }
                correction.p_a = trailingSize * (_currentZoom - _initialZoom) / _initialZoom;
            }
            frozenSize.p_a += _context.GetRowHeight(_context.LastColumn);
        }
        else if (_context.LastColumn == _context.RowSpan) {
            correction.p_a = frozenSize.p_a * (_currentZoom - _initialZoom) / _initialZoom;
        }
        for (int j = 0; j < _context.FirstColumn; j++) {
            frozenSize.p_b += _context.GetColumnLeft(j - 1);
            frozenSize.p_b += _context.GetRowTop(j);
        }
        frozenSize.p_b += _context.GetColumnLeft(_context.FirstColumn - 1);
        if (_context.FirstColumn == _context.RowOffset) {
            correction.p_b = frozenSize.p_b * (_currentZoom - _initialZoom) / _initialZoom;
        }
        return _initialOffset + (origin / _initialZoom - shifted / _currentZoom) - frozenSize * zoomChange + correction / _currentZoom;
    }

    /// <summary>
    /// Subscribing swaps the delegate with Interlocked.CompareExchange and retries whenever another
    /// change landed in between.
    /// </summary>
    public event EventHandler Changed {
        add {
            EventHandler eventHandler = _changed;
            EventHandler eventHandler2;
            do {
                eventHandler2 = eventHandler;
                EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
                eventHandler = Interlocked.CompareExchange(ref _changed, value2, eventHandler2);
            }
            while (eventHandler != eventHandler2);
        }
        remove {
            EventHandler eventHandler = _changed;
            EventHandler eventHandler2;
            do {
                eventHandler2 = eventHandler;
                EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
                eventHandler = Interlocked.CompareExchange(ref _changed, value2, eventHandler2);
            }
            while (eventHandler != eventHandler2);
        }
    }

    private void OnChanged()
    {
        _changed?.Invoke(this, EventArgs.Empty);
    }

    private void OnRefreshed()
    {
        _stateMachine.Pause();
        OnChanged();
    }
}
