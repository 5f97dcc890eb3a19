/*
 * Turns one-finger pan deltas into layout offsets with axis locking, dampened overshoot and a snap
 * at the end of the gesture. CaptureOffset seeds _offset, and ProcessDelta subtracts each locked
 * delta from it, dampens any overshoot, writes layout.Transform and returns Rank0 to Rank3 as
 * traced there. ConfigureInertia sets the slowest inertial speed still allowed.
 * CompleteManipulation applies layout.ApplyTransform at once or hands the offset to a
 * ZoomAnimator, whose frames come back through OnViewChanged and whose end raises
 * AnimationCompleted. Reset clears the lock, latches and inertia timer between gestures.
 */
using System;
using System.Threading;

internal class ManipulationController
{
    /// <summary>
    /// MaxOverscroll is the limit handed to Dampen; MaxInertiaDuration is how many milliseconds of
    /// overshooting inertia are allowed before ProcessDelta returns Rank3.
    /// </summary>
    private const double MaxOverscroll = 200.0;
    private const double MaxInertiaDuration = 200.0;
    private IPageLayoutMetrics _layout;
    private IInteractionState _interaction;
    private ManipulationBounds _offset;
    /// <summary>
    /// Level0 means not locked yet, Level1 keeps only X, Level2 keeps only Y, and Level3 keeps
    /// both.
    /// </summary>
    private Density _lockDirection;
    private int _inertiaStartTicks;
    private ManipulationBounds _minimumVelocity;
    private ZoomAnimator _animator;
    /// <summary>
    /// The latches follow the pan direction while the offset lies outside the layout;
    /// CompleteManipulation passes their +1, -1 or 0 as the velocity for the snap target.
    /// </summary>
    private readonly DirectionLatch _horizontalLatch = new DirectionLatch();
    private readonly DirectionLatch _verticalLatch = new DirectionLatch();
    private EventHandler _animationCompleted;

    public ManipulationController(IPageLayoutMetrics layout, IInteractionState interaction)
    {
        this._interaction = interaction;
        this._layout = layout;
        this._animator = new ZoomAnimator(this._layout);
        this._animator.ViewChanged += new EventHandler<ViewChangedEventArgs>(this.OnViewChanged);
        this._animator.AnimationEnding += new EventHandler<System.ComponentModel.CancelEventArgs>(this.OnAnimationEnding);
    }

    public void Reset()
    {
        // Stopping jumps the animation to its target, and that path still raises
        // AnimationCompleted.
        if (this._animator.IsRunning)
            this._animator.Stop(true);
        this._inertiaStartTicks = 0;
        this._lockDirection = Density.Level0;
        this._horizontalLatch.Clear();
        this._verticalLatch.Clear();
    }

    /// <summary>
    /// Must run before a gesture's first ProcessDelta, because deltas accumulate into this copy
    /// rather than into layout.Transform.
    /// </summary>
    public void CaptureOffset()
    {
        this._offset = this._layout.Transform.Offset;
    }

    public Rank ProcessDelta(ManipulationDeltaState args, out ManipulationBounds overshoot)
    {
        ManipulationBounds delta = args.Delta.Origin;
        overshoot = new ManipulationBounds();
        // Until an axis is locked, movement under 4 units on both axes returns Rank0 and moves
        // nothing.
        if (this._lockDirection == Density.Level0)
        {
            CoordinateTriple cumulative = args.Cumulative;
            if (Math.Abs(cumulative.Origin.X) < 4.0)
            {
                cumulative = args.Cumulative;
                if (Math.Abs(cumulative.Origin.Y) < 4.0)
                    return Rank.Rank0;
            }
        }
        if (this._lockDirection == Density.Level0)
        {
            // A lock, once chosen, holds until Reset; while none can be chosen the delta is
            // dropped and Rank2 is returned.
            this._lockDirection = this.ComputeLockDirection(args.Cumulative.Origin);
            if (this._lockDirection == Density.Level0)
                return Rank.Rank2;
        }
        delta = this.ApplyLock(delta);
        if (!this._layout.IsPointInside(this._offset))
        {
            this._horizontalLatch.Accumulate(delta.X);
            this._verticalLatch.Accumulate(delta.Y);
        }
        // Screen deltas become content offsets by scaling with ZoomLevel/Zoom and subtracting: a
        // drag of +10 at ZoomLevel 1 and Zoom 2 changes _offset by -5.
        this._offset -= delta * this._layout.ZoomLevel / this._layout.Transform.Zoom;
        ManipulationBounds position = this._layout.OffsetPoint(this._offset, out overshoot);
        // With Margins on, the dampened overshoot is pulled back from the position; OnViewChanged
        // repeats this for animation frames.
        if (this._layout.Margins == Toggle.On)
        {
            position.X -= this.Dampen(overshoot.X);
            position.Y -= this.Dampen(overshoot.Y);
        }
        this._layout.Transform = new ViewState(position, this._layout.Transform.Zoom);
        if (!args.IsInertial)
            return Rank.Rank1;
        ManipulationBounds velocity = args.Velocities.Linear;
        // During inertia, an axis moving slower than the minimum from ConfigureInertia ends the
        // gesture with Rank3, e.g. speed 5 against a minimum of 7.75; a zero minimum never
        // triggers.
        if (velocity.X != 0.0 && Math.Abs(velocity.X) < Math.Abs(this._minimumVelocity.X) || velocity.Y != 0.0 && Math.Abs(velocity.Y) < Math.Abs(this._minimumVelocity.Y))
            return Rank.Rank3;
        if (overshoot.IsZero)
            return Rank.Rank1;
        double num;
        // The first overshooting inertial frame stamps the time and counts as 1 ms; once later
        // frames measure more than MaxInertiaDuration from it, Rank3 is returned.
        if (this._inertiaStartTicks == 0)
        {
            this._inertiaStartTicks = Environment.TickCount;
            num = 1.0;
        }
        else
            num = Environment.TickCount - this._inertiaStartTicks;
        if (num > MaxInertiaDuration)
            return Rank.Rank3;
        return Rank.Rank1;
    }

    public Rank CompleteManipulation(bool animate)
    {
        // The latch directions go in as the velocity argument, so the target follows the last pan
        // direction outside the layout.
        if (animate)
            this._animator.Start(this._layout.Transform.Zoom, this._offset, new ManipulationBounds(this._horizontalLatch.Direction, this._verticalLatch.Direction));
        else
            this._layout.Transform = this._layout.ApplyTransform(this._layout.Transform, new ManipulationBounds(this._horizontalLatch.Direction, this._verticalLatch.Direction));
        // Rank2 when no axis was ever locked, Rank3 otherwise, on either path.
        if (this._lockDirection == Density.Level0)
            return Rank.Rank2;
        return Rank.Rank3;
    }

    public void ConfigureInertia(InertiaStartingState args)
    {
        // With no lock, or with the offset inside the layout, the minimum becomes zero, which
        // turns off the cutoff in ProcessDelta, and DesiredDeceleration is left unchanged.
        if (this._lockDirection == Density.Level0 || this._layout.IsPointInside(this._offset))
        {
            this._minimumVelocity = new ManipulationBounds();
            return;
        }
        double deceleration = this._layout.ScaleFactor;
        ManipulationBounds velocity = this.ApplyLock(args.Velocities.Linear);
        // This is the v²/2a stopping-distance form: with deceleration 2 and velocity X 10, whose
        // SignedSquare is 100, distance X is 25.
        ManipulationBounds distance = ManipulationBounds.SignedSquare(velocity) / 2.0 / deceleration;
        ViewState target = this._layout.ApplyTransform(new ViewState(this._offset - distance / this._layout.Transform.Zoom, this._layout.Transform.Zoom), velocity);
        // reachable is the screen-space distance from _offset to the snap target; remaining is
        // what is left of it after inertia stops.
        ManipulationBounds reachable = (this._offset - target.Offset) * this._layout.Transform.Zoom;
        ManipulationBounds remaining = reachable - distance;
        // If remaining points against the velocity on either axis, the cutoff is off; otherwise
        // the minimum is SignedSqrt(2*deceleration*remaining), so remaining 15 with deceleration 2
        // gives about 7.75.
        if (Math.Sign(remaining.X) != Math.Sign(velocity.X) || Math.Sign(remaining.Y) != Math.Sign(velocity.Y))
            this._minimumVelocity = new ManipulationBounds();
        else
            this._minimumVelocity = ManipulationBounds.SignedSqrt(remaining * deceleration * 2.0);
        args.TranslationBehavior.DesiredDeceleration = this._layout.ScaleFactor;
    }

    private void OnAnimationEnding(object sender, System.ComponentModel.CancelEventArgs e)
    {
        this.RaiseAnimationCompleted();
    }

    private void OnViewChanged(object sender, ViewChangedEventArgs e)
    {
        // Animation frames replace _offset and get the same overshoot dampening as ProcessDelta,
        // keeping the current zoom.
        this._offset = e.State.Offset;
        ManipulationBounds overshoot;
        ManipulationBounds position = this._layout.OffsetPoint(this._offset, out overshoot);
        if (this._layout.Margins == Toggle.On)
        {
            position.X -= this.Dampen(overshoot.X);
            position.Y -= this.Dampen(overshoot.Y);
        }
        this._layout.Transform = new ViewState(position, this._layout.Transform.Zoom);
    }

    private ManipulationBounds ApplyLock(ManipulationBounds value)
    {
        // Level0 and Level3 pass both axes through unchanged.
        if (this._lockDirection == Density.Level1)
            value.Y = 0.0;
        else if (this._lockDirection == Density.Level2)
            value.X = 0.0;
        return value;
    }

    private double Dampen(double overshoot)
    {
        // Only the magnitude is dampened and the sign is then restored, so zero stays zero and -x
        // mirrors x.
        return InterpolationMath.ComputeOffset(Math.Abs(overshoot), MaxOverscroll) * Math.Sign(overshoot);
    }

    private Density ComputeLockDirection(ManipulationBounds cumulative)
    {
        // Kind0 never locks. Kind1 and Kind2 lock to their one axis once that axis passes 4 units.
        // Kind3 picks the larger axis, with ties going to Y and a zero Y counting as X. Kind4
        // picks X above ratio 2, Y below 0.5 and both in between: X 30, Y 10 gives Level1; X 10, Y
        // 10 gives Level3; X 2, Y 10 gives Level2.
        if (cumulative.IsZero)
            return Density.Level0;
        switch (this._layout.PageSize)
        {
            case Kind.Kind0:
                return Density.Level0;
            case Kind.Kind1:
                return Math.Abs(cumulative.X) <= 4.0 ? Density.Level0 : Density.Level1;
            case Kind.Kind2:
                return Math.Abs(cumulative.Y) <= 4.0 ? Density.Level0 : Density.Level2;
            case Kind.Kind3:
                double ratio = Math.Abs(cumulative.X / cumulative.Y);
                return ratio > 1.0 ? Density.Level1 : Density.Level2;
            case Kind.Kind4:
                double railRatio = Math.Abs(cumulative.X / cumulative.Y);
                return railRatio > 2.0 || double.IsNaN(railRatio) ? Density.Level1 : (railRatio > 2.0 || railRatio < 0.5 ? Density.Level2 : Density.Level3);
            default:
                return Density.Level0;
        }
    }

    public event EventHandler AnimationCompleted
    {
        // A compare-exchange loop swaps in the combined delegate and retries if another thread
        // changed the field between the read and the write.
        add
        {
            EventHandler eventHandler1 = this._animationCompleted;
            EventHandler comparand;
            do
            {
                comparand = eventHandler1;
                EventHandler eventHandler2 = comparand + value;
                eventHandler1 = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this._animationCompleted, eventHandler2, comparand);
            }
            while (eventHandler1 != comparand);
        }
        remove
        {
            EventHandler eventHandler1 = this._animationCompleted;
            EventHandler comparand;
            do
            {
                comparand = eventHandler1;
                EventHandler eventHandler2 = comparand - value;
                eventHandler1 = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this._animationCompleted, eventHandler2, comparand);
            }
            while (eventHandler1 != comparand);
        }
    }

    private void RaiseAnimationCompleted()
    {
        if (this._animationCompleted == null)
            return;
        this._animationCompleted(this, EventArgs.Empty);
    }

    /// <summary>
    /// Reports the pan direction as +1, -1 or 0 with hysteresis. The first non-zero delta sets it,
    /// deltas along it reset the reverse count, and 10 units of opposite movement flip it. From
    /// positive, -4 and -4 add up to 8 with no flip; a further -3 reaches 11 and flips it to -1.
    /// </summary>
    public class DirectionLatch
    {
        private const double SwitchThreshold = 10.0;
        private double _reverseDistance;
        private bool? _positive;

        public double Direction
        {
            get
            {
                return !this._positive.HasValue ? 0.0 : (this._positive.Value ? 1.0 : -1.0);
            }
        }

        public void Accumulate(double delta)
        {
            // Zero deltas neither set the direction nor reset the reverse count.
            if (delta == 0.0)
                return;
            if (!this._positive.HasValue)
            {
                this._positive = new bool?(delta >= 0.0);
                this._reverseDistance = 0.0;
            }
            else
            {
                if (this._positive.Value && delta >= 0.0 || !this._positive.Value && delta < 0.0)
                {
                    this._reverseDistance = 0.0;
                }
                else
                {
                    this._reverseDistance += Math.Abs(delta);
                    if (this._reverseDistance < SwitchThreshold)
                        return;
                    this._positive = new bool?(!this._positive.Value);
                    this._reverseDistance = 0.0;
                }
            }
        }

        public void Clear()
        {
            this._positive = new bool?();
            this._reverseDistance = 0.0;
        }
    }
}
