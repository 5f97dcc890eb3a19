/*
 * Moves the viewport linearly over 200 ms, from a start state to the state the context resolves
 * for a given direction, using a FrameTimer set to 15 ms. Each tick raises FrameUpdated with the
 * interpolated state. The tick at or after 200 ms raises the exact target, releases the timer and
 * raises Finished. Stop jumps straight to that final frame. IsAnimating is true exactly while a
 * timer is held.
 */
using System;
using System.ComponentModel;
using System.Threading;

internal class ZoomAnimator
{
    private static long AnimationDuration = 200L;
    private IFormulaContext _context;
    private FrameTimer _timer;
    private long _startTicks;
    private ViewportState _target;
    private ViewportState _start;
    private EventHandler<ZoomEventArgs2> _frameUpdated;
    private EventHandler<CancelEventArgs> _finished;
    public bool IsAnimating => _timer != null;

    public ZoomAnimator(IFormulaContext context)
    {
        _context = context;
    }

    /// <summary>
    /// When the resolved target already approximately equals the start, Finished is raised before
    /// Start returns and no timer starts. Otherwise any held timer is unhooked from OnTimerTick and
    /// replaced, so one timer at most drives frames.
    /// </summary>
    public void Start(double zoom, AxisMode offset, AxisMode direction)
    {
        using (TraceScope scope = TraceScope.BeginScope("AnimationHelper.Start", zoom, offset)) {
            _start = new ViewportState(offset, zoom);
            _target = _context.ResolveRange(_start, direction);
            scope.Values["_zoomStart"] = _start.Zoom;
            scope.Values["_zoomTarget"] = _target.Zoom;
            scope.Values["_translateStart"] = _start.Offset;
            scope.Values["_translateTarget"] = _target.Offset;
            if (_start.ApproximatelyEquals(_target)) {
                OnFinished(cancel: false);
                return;
            }
            if (_timer != null) {
                _timer.m_b();
                _timer.e_a -= OnTimerTick;
            }
            _timer = new FrameTimer();
            _timer.p_a = TimeSpan.FromMilliseconds(15.0);
            _timer.e_a += OnTimerTick;
            // Recorded right before the timer begins, so elapsed time is measured from this point.
            _startTicks = Environment.TickCount;
            _timer.m_a();
        }
    }

    /// <summary>
    /// Renders the final frame as if 200 ms had passed, which also raises Finished with Cancel
    /// false. It has no effect when no timer is held.
    /// </summary>
    public void Stop(bool cancel)
    {
        using (TraceScope.BeginScope("AnimationHelper.Stop", cancel)) {
            if (IsAnimating) {
                UpdateFrame(AnimationDuration);
            }
        }
    }

    private void OnTimerTick(object sender, EventArgs e)
    {
        long elapsed = Environment.TickCount - _startTicks;
        UpdateFrame(elapsed);
    }

    private void UpdateFrame(long elapsed)
    {
        using (TraceScope scope = TraceScope.BeginScope("UpdateFrame")) {
            ZoomEventArgs2 args;
            if (elapsed >= AnimationDuration) {
                args = new ZoomEventArgs2(_target);
            }
            else {
                // Example: start zoom 1, target zoom 2, 50 ms in gives (2 - 1) / 200 * 50 + 1 =
                // 1.25. The offset is interpolated the same way.
                double zoom = (_target.Zoom - _start.Zoom) / (double)AnimationDuration * (double)elapsed + _start.Zoom;
                AxisMode offset = (_target.Offset - _start.Offset) / (double)AnimationDuration * (double)elapsed + _start.Offset;
                args = new ZoomEventArgs2(new ViewportState(offset, zoom));
            }
            scope.Values["_zoomFactor"] = args.State.Zoom;
            scope.Values["_translation"] = args.State.Offset;
            OnFrameUpdated(args);
            // The _timer check makes the finish run only once; after it, _timer is null and
            // IsAnimating is false.
            if (elapsed >= AnimationDuration && _timer != null) {
                _timer.m_b();
                _timer = null;
                OnFinished(cancel: false);
            }
        }
    }

    private void OnFrameUpdated(ZoomEventArgs2 args)
    {
        _frameUpdated?.Invoke(this, args);
    }

    private void OnFinished(bool cancel)
    {
        _finished?.Invoke(this, new CancelEventArgs { Cancel = cancel });
    }

    public event EventHandler<ZoomEventArgs2> FrameUpdated {
        add {
            EventHandler<ZoomEventArgs2> eventHandler = _frameUpdated;
            EventHandler<ZoomEventArgs2> eventHandler2;
            do {
                eventHandler2 = eventHandler;
                EventHandler<ZoomEventArgs2> value2 = (EventHandler<ZoomEventArgs2>)Delegate.Combine(eventHandler2, value);
                eventHandler = Interlocked.CompareExchange(ref _frameUpdated, value2, eventHandler2);
            }
            while (eventHandler != eventHandler2);
        }
        remove {
            EventHandler<ZoomEventArgs2> eventHandler = _frameUpdated;
            EventHandler<ZoomEventArgs2> eventHandler2;
            do {
                eventHandler2 = eventHandler;
                EventHandler<ZoomEventArgs2> value2 = (EventHandler<ZoomEventArgs2>)Delegate.Remove(eventHandler2, value);
                eventHandler = Interlocked.CompareExchange(ref _frameUpdated, value2, eventHandler2);
            }
            while (eventHandler != eventHandler2);
        }
    }

    public event EventHandler<CancelEventArgs> Finished {
        add {
            EventHandler<CancelEventArgs> eventHandler = _finished;
            EventHandler<CancelEventArgs> eventHandler2;
            do {
                eventHandler2 = eventHandler;
                EventHandler<CancelEventArgs> value2 = (EventHandler<CancelEventArgs>)Delegate.Combine(eventHandler2, value);
                eventHandler = Interlocked.CompareExchange(ref _finished, value2, eventHandler2);
            }
            while (eventHandler != eventHandler2);
        }
        remove {
            EventHandler<CancelEventArgs> eventHandler = _finished;
            EventHandler<CancelEventArgs> eventHandler2;
            do {
                eventHandler2 = eventHandler;
                EventHandler<CancelEventArgs> value2 = (EventHandler<CancelEventArgs>)Delegate.Remove(eventHandler2, value);
                eventHandler = Interlocked.CompareExchange(ref _finished, value2, eventHandler2);
            }
            while (eventHandler != eventHandler2);
        }
    }
}
