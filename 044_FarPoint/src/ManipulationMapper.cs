/*
 * Converts FarPoint.Win.Touch manipulation events into the program's own argument types, and
 * writes handler decisions back onto the original events. Map methods run before a handler sees
 * the data and Apply methods after, each one paired with the same event type. Points are copied
 * coordinate by coordinate. Velocities are passed to FormulaParser as linear X, linear Y, angular
 * and expansion, in that order.
 */
using System.Drawing;
using FarPoint.Win.Touch;

internal static class ManipulationMapper
{
    public static StartingInfo MapStarting(ManipulationStartingEventArgs e)
    {
        return new StartingInfo(ToPoint(e.Position));
    }

    public static StartedInfo MapStarted(ManipulationStartedEventArgs e)
    {
        return new StartedInfo(ToPoint(e.Position));
    }

    public static ManipulationDeltaArgs MapDelta(ManipulationDeltaEventArgs e)
    {
        return new ManipulationDeltaArgs(ToCoordinate(e.Cumulative), ToCoordinate(e.Delta), e.IsInertial, ToPoint(e.Position), ToVelocities(e.Velocities));
    }

    public static ManipulationCompletedArgs MapCompleted(ManipulationCompletedEventArgs e)
    {
        return new ManipulationCompletedArgs(ToCoordinate(e.Cumulative), e.IsInertial, ToPoint(e.Position));
    }

    public static InertiaStartingArgs MapInertiaStarting(ManipulationInertiaStartingEventArgs e)
    {
        return new InertiaStartingArgs(ToVelocities(e.Velocities), ToTranslation(e.TranslationBehavior));
    }

    /// <summary>
    /// Translation maps to Mode, scale to Horizontal, expansion to Depth and rotation to Vertical.
    /// </summary>
    private static Coordinate3D ToCoordinate(ManipulationDelta delta)
    {
        return new Coordinate3D {
            Mode = ToVector(delta.Translation),
            Horizontal = delta.Scale,
            Depth = delta.Expansion,
            Vertical = delta.Rotation
        };
    }

    /// <summary>
    /// Returns a fresh InertiaTranslation without reading behavior. ApplyInertia later writes its
    /// p_a back to the event.
    /// </summary>
    private static InertiaTranslation ToTranslation(InertiaTranslationBehavior behavior)
    {
        return new InertiaTranslation();
    }

    private static FormulaParser ToVelocities(ManipulationVelocities velocities)
    {
        return new FormulaParser(velocities.Linear.X, velocities.Linear.Y, velocities.Angular, velocities.Expansion);
    }

    private static AxisMode ToVector(Point point)
    {
        return new AxisMode(point.X, point.Y);
    }

    private static DoublePoint ToPoint(Point point)
    {
        return new DoublePoint(point.X, point.Y);
    }

    /// <summary>
    /// Turns off all manipulation modes when either p_b or p_c of the starting info is set.
    /// </summary>
    public static void ApplyStartingMode(StartingInfo info, ManipulationStartingEventArgs e)
    {
        if (info.p_b || info.p_c) {
            e.Mode = ManipulationModes.None;
        }
    }

    /// <summary>
    /// Completes the manipulation immediately when the started info has p_b set.
    /// </summary>
    public static void ApplyStarted(StartedInfo info, ManipulationStartedEventArgs e)
    {
        if (info.p_b) {
            e.Complete();
        }
    }

    public static void ApplyDelta(ManipulationDeltaArgs args, ManipulationDeltaEventArgs e)
    {
        // IsComplete is checked first, so Complete is not called a second time.
        if (args.CompleteRequested && !e.IsComplete) {
            e.Complete();
        }
        if (args.BoundaryFeedback.HasValue) {
            // The casts truncate toward zero, so feedback of (3.7, -2.9) is reported as (3, -2).
            e.ReportBoundaryFeedback(new Point((int)args.BoundaryFeedback.Value.Mode.p_a, (int)args.BoundaryFeedback.Value.Mode.p_b));
        }
    }

    public static void ApplyInertia(InertiaStartingArgs args, ManipulationInertiaStartingEventArgs e)
    {
        // Translation decelerates at the rate ManipulationController.ApplyInertia chose, narrowed
        // to float.
        e.TranslationBehavior.DesiredDeceleration = (float)args.TranslationBehavior.p_a;
        e.ExpansionBehavior.DesiredDeceleration = float.PositiveInfinity;
    }

    public static void ApplyCompleted(ManipulationCompletedArgs args, ManipulationCompletedEventArgs e)
    {
    }
}
