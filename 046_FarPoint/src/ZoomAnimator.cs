/*
 * Moves a view in a straight line from a start ViewState to a target from layout.ApplyTransform
 * over 200 ms, driven by a 15 ms FrameTimer. Each tick blends zoom and offset by elapsed time and
 * raises ViewChanged. The frame at or past the duration sends the exact target, drops the timer
 * and raises AnimationEnding. A start already at its target raises AnimationEnding at once without
 * a timer, and Stop forces the final frame. Each controller creates its own instance.
 */
using System;
using System.ComponentModel;

internal class ZoomAnimator
{
    private IPageLayoutMetrics _layout;
    /// <summary>
    /// A non-null timer is the running flag; it exists only from a Start that has to move until the
    /// final frame.
    /// </summary>
    private FrameTimer _timer;
    private long _startTicks;
    private ViewState _targetState;
    private ViewState _startState;
    private EventHandler<ViewChangedEventArgs> _viewChanged;
    private EventHandler<CancelEventArgs> _animationEnding;
    /// <summary>
    /// Static and shared by every instance; Stop also uses it as the elapsed time to reach the
    /// target.
    /// </summary>
    private static long _duration = 200;

    public ZoomAnimator(IPageLayoutMetrics layout)
    {
        this._layout = layout;
    }

    public bool IsRunning
    {
        get
        {
            return this._timer != null;
        }
    }

    public void Start(double zoom, ManipulationBounds offset, ManipulationBounds velocity)
    {
        using (TraceScope scope = TraceScope.Enter("AnimationHelper.Start", zoom, offset))
        {
            this._startState = new ViewState(offset, zoom);
            // The velocity argument reaches only ApplyTransform, which decides the target.
            this._targetState = this._layout.ApplyTransform(this._startState, velocity);
            scope.ScopeValues["_zoomStart"] = this._startState.Zoom;
            scope.ScopeValues["_zoomTarget"] = this._targetState.Zoom;
            scope.ScopeValues["_translateStart"] = this._startState.Offset;
            scope.ScopeValues["_translateTarget"] = this._targetState.Offset;
            // When the target almost equals the start, callers still get AnimationEnding, just
            // without any ViewChanged frame.
            if (this._startState.AlmostEquals(this._targetState))
            {
                this.RaiseAnimationEnding(false);
                return;
            }
            this._timer = new FrameTimer();
            this._timer.Interval = TimeSpan.FromMilliseconds(15.0);
            this._timer.Tick += new EventHandler(this.OnTimerTick);
            this._startTicks = Environment.TickCount;
            this._timer.Start();
        }
    }

    public void Stop(bool immediate)
    {
        using (TraceScope scope = TraceScope.Enter("AnimationHelper.Stop", immediate))
        {
            if (this.IsRunning)
            {
                // Passing the full duration sends the target frame and then the usual ending, so a
                // stopped animation ends where it would have finished; when idle, nothing happens.
                this.UpdateFrame(ZoomAnimator._duration);
            }
        }
    }

    private void OnTimerTick(object sender, EventArgs e)
    {
        long elapsed = Environment.TickCount - this._startTicks;
        this.UpdateFrame(elapsed);
    }

    private void UpdateFrame(long elapsed)
    {
        using (TraceScope scope = TraceScope.Enter("UpdateFrame"))
        {
            ViewChangedEventArgs args;
            if (elapsed >= ZoomAnimator._duration)
                args = new ViewChangedEventArgs(this._targetState);
            else
            {
                // Linear blend: start zoom 1, target 2 and 50 ms elapsed give (1/200)*50 + 1 =
                // 1.25; the offset blends the same way.
                double zoom = (this._targetState.Zoom - this._startState.Zoom) / ZoomAnimator._duration * elapsed + this._startState.Zoom;
                ManipulationBounds offset = (this._targetState.Offset - this._startState.Offset) / ZoomAnimator._duration * elapsed + this._startState.Offset;
                args = new ViewChangedEventArgs(new ViewState(offset, zoom));
            }
            scope.ScopeValues["_zoomFactor"] = args.State.Zoom;
            scope.ScopeValues["_translation"] = args.State.Offset;
            // ViewChanged fires before the ending, so handlers have the final state when
            // AnimationEnding arrives.
            this.OnViewChanged(args);
            // The ending steps run only at the duration and only while a timer exists, so a timed
            // run raises AnimationEnding once.
            if (elapsed < ZoomAnimator._duration || this._timer == null)
                return;
            this._timer.Stop();
            this._timer = null;
            this.RaiseAnimationEnding(false);
        }
    }

    private void OnViewChanged(ViewChangedEventArgs args)
    {
        EventHandler<ViewChangedEventArgs> eventHandler = this._viewChanged;
        if (eventHandler == null)
            return;
        eventHandler(this, args);
    }

    /// <summary>
    /// Both callers pass false, so ZoomController always refreshes the layout after an animation.
    /// </summary>
    private void RaiseAnimationEnding(bool cancel)
    {
        EventHandler<CancelEventArgs> eventHandler = this._animationEnding;
        if (eventHandler == null)
            return;
        this._animationEnding(this, new CancelEventArgs()
        {
            Cancel = cancel
        });
    }

    public event EventHandler<ViewChangedEventArgs> ViewChanged
    {
        // Subscriptions use a compare-exchange retry loop so that concurrent adds and removes are
        // not lost.
        add
        {
            EventHandler<ViewChangedEventArgs> eventHandler1 = this._viewChanged;
            EventHandler<ViewChangedEventArgs> comparand;
            do
            {
                comparand = eventHandler1;
                EventHandler<ViewChangedEventArgs> eventHandler2 = comparand + value;
                eventHandler1 = System.Threading.Interlocked.CompareExchange<EventHandler<ViewChangedEventArgs>>(ref this._viewChanged, eventHandler2, comparand);
            }
            while (eventHandler1 != comparand);
        }
        remove
        {
            EventHandler<ViewChangedEventArgs> eventHandler1 = this._viewChanged;
            EventHandler<ViewChangedEventArgs> comparand;
            do
            {
                comparand = eventHandler1;
                EventHandler<ViewChangedEventArgs> eventHandler2 = comparand - value;
                eventHandler1 = System.Threading.Interlocked.CompareExchange<EventHandler<ViewChangedEventArgs>>(ref this._viewChanged, eventHandler2, comparand);
            }
            while (eventHandler1 != comparand);
        }
    }

    public event EventHandler<CancelEventArgs> AnimationEnding
    {
        add
        {
            EventHandler<CancelEventArgs> eventHandler1 = this._animationEnding;
            EventHandler<CancelEventArgs> comparand;
            do
            {
                comparand = eventHandler1;
                EventHandler<CancelEventArgs> eventHandler2 = comparand + value;
                eventHandler1 = System.Threading.Interlocked.CompareExchange<EventHandler<CancelEventArgs>>(ref this._animationEnding, eventHandler2, comparand);
            }
            while (eventHandler1 != comparand);
        }
        remove
        {
            EventHandler<CancelEventArgs> eventHandler1 = this._animationEnding;
            EventHandler<CancelEventArgs> comparand;
            do
            {
                comparand = eventHandler1;
                EventHandler<CancelEventArgs> eventHandler2 = comparand - value;
                eventHandler1 = System.Threading.Interlocked.CompareExchange<EventHandler<CancelEventArgs>>(ref this._animationEnding, eventHandler2, comparand);
            }
            while (eventHandler1 != comparand);
        }
    }
}
