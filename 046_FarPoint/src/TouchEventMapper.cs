/// <summary>
/// Converts FarPoint touch manipulation events into the internal state objects and copies replies
/// back onto those events. Each To method builds a new state from the event's position, its
/// cumulative and per-step changes and its velocities, widening integer points to doubles. The
/// matching Apply method turns a completion request into Complete(), a handled mark or completion
/// request at start into ManipulationModes.None, boundary feedback into ReportBoundaryFeedback, and
/// the chosen deceleration into the inertia settings.
/// </summary>
internal static class TouchEventMapper
{
    public static StartingState ToStarting(FarPoint.Win.Touch.ManipulationStartingEventArgs args)
    {
        return new StartingState(TouchEventMapper.ToDoublePoint(args.Position));
    }

    public static StartedState ToStarted(FarPoint.Win.Touch.ManipulationStartedEventArgs args)
    {
        return new StartedState(TouchEventMapper.ToDoublePoint(args.Position));
    }

    public static ManipulationDeltaState ToDelta(FarPoint.Win.Touch.ManipulationDeltaEventArgs args)
    {
        return new ManipulationDeltaState(TouchEventMapper.ToTriple(args.Cumulative), TouchEventMapper.ToTriple(args.Delta), args.IsInertial, TouchEventMapper.ToDoublePoint(args.Position), TouchEventMapper.ToVelocities(args.Velocities));
    }

    public static CompletedManipulationArgs ToCompleted(FarPoint.Win.Touch.ManipulationCompletedEventArgs args)
    {
        return new CompletedManipulationArgs(TouchEventMapper.ToTriple(args.Cumulative), args.IsInertial, TouchEventMapper.ToDoublePoint(args.Position));
    }

    public static InertiaStartingState ToInertiaStarting(FarPoint.Win.Touch.ManipulationInertiaStartingEventArgs args)
    {
        return new InertiaStartingState(TouchEventMapper.ToVelocities(args.Velocities), TouchEventMapper.ToInertiaBehavior(args.TranslationBehavior));
    }

    /// <summary>
    /// Scale goes to X, rotation to Y and expansion to Z;
    /// ManipulationDeltaState.SetBoundaryFeedback and ZoomController.ProcessDelta depend on this
    /// order.
    /// </summary>
    private static CoordinateTriple ToTriple(FarPoint.Win.Touch.ManipulationDelta delta)
    {
        return new CoordinateTriple()
        {
            Origin = TouchEventMapper.ToBounds(delta.Translation),
            X = delta.Scale,
            Z = delta.Expansion,
            Y = delta.Rotation
        };
    }

    private static InertiaBehavior ToInertiaBehavior(FarPoint.Win.Touch.InertiaTranslationBehavior behavior)
    {
        return new InertiaBehavior();
    }

    private static TouchVelocities ToVelocities(FarPoint.Win.Touch.ManipulationVelocities velocities)
    {
        return new TouchVelocities(velocities.Linear.X, velocities.Linear.Y, velocities.Angular, velocities.Expansion);
    }

    private static ManipulationBounds ToBounds(System.Drawing.Point point)
    {
        return new ManipulationBounds(point.X, point.Y);
    }

    private static DoublePoint ToDoublePoint(System.Drawing.Point point)
    {
        return new DoublePoint(point.X, point.Y);
    }

    public static void ApplyStartingModes(StartingState state, FarPoint.Win.Touch.ManipulationStartingEventArgs args)
    {
        // Either flag sets the mode to None; with neither set, the event is left as it was.
        if (!state.CompleteRequested && !state.Handled)
            return;
        args.Mode = FarPoint.Win.Touch.ManipulationModes.None;
    }

    public static void ApplyStartedState(StartedState state, FarPoint.Win.Touch.ManipulationStartedEventArgs args)
    {
        if (!state.CompleteRequested)
            return;
        args.Complete();
    }

    public static void ApplyDeltaFeedback(ManipulationDeltaState state, FarPoint.Win.Touch.ManipulationDeltaEventArgs args)
    {
        // The IsComplete check stops Complete from being called again on an event that is already
        // complete.
        if (state.CompleteRequested && !args.IsComplete)
            args.Complete();
        if (!state.BoundaryFeedback.HasValue)
            return;
        FarPoint.Win.Touch.ManipulationDeltaEventArgs deltaEventArgs = args;
        CoordinateTriple feedback = state.BoundaryFeedback.Value;
        // Feedback is truncated toward zero, so 3.7 reports 3 and -3.7 reports -3; the
        // non-translation parts of the feedback are not reported.
        int num1 = (int) feedback.Origin.X;
        feedback = state.BoundaryFeedback.Value;
        int num2 = (int) feedback.Origin.Y;
        deltaEventArgs.ReportBoundaryFeedback(new System.Drawing.Point(num1, num2));
    }

    public static void ApplyInertiaSettings(InertiaStartingState state, FarPoint.Win.Touch.ManipulationInertiaStartingEventArgs args)
    {
        // The deceleration is narrowed to float; the expansion deceleration comes from no state
        // and is always infinite.
        args.TranslationBehavior.DesiredDeceleration = (float) state.TranslationBehavior.DesiredDeceleration;
        args.ExpansionBehavior.DesiredDeceleration = float.PositiveInfinity;
    }

    public static void ApplyCompleted(CompletedManipulationArgs state, FarPoint.Win.Touch.ManipulationCompletedEventArgs args)
    {
    }
}
