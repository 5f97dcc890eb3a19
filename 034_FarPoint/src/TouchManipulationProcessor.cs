/*
 * Turns pointer down, tap, move and up calls into one manipulation with translation, rotation,
 * scale and expansion, reported through the filter as Starting, Started, Delta, InertiaStarting
 * and Completed stages. A single tap while Idle raises Starting, whose handler picks the modes and
 * the pivot; a lone contact must then leave tap tolerance before Started. Moves are throttled,
 * paired across contacts, and folded into cumulative totals plus a sample buffer that yields
 * release velocities. Lifting the last contact with an inertia mode starts a timer that
 * decelerates those velocities and raises Delta until motion stops; StopManipulation resets all
 * shared state.
 */
using System;
using System.Drawing;
using FarPoint.Win.Touch;

internal class TouchManipulationProcessor
{
    /// <summary>
    /// The filter receives every stage event; handlers change modes, pivot or inertia behaviors, or
    /// ask for completion, through the args they get.
    /// </summary>
    public TouchManipulationProcessor(ITouchMessageFilter filter)
    {
        this.filter = filter;
    }
    /// <summary>
    /// lastTicks restarts here, so the first move must arrive at least 20000 ticks later to be
    /// processed; a duplicate ID throws from the collection.
    /// </summary>
    public void OnTouchDown(uint id, Point p, long ticks, FarPoint.Win.Touch.PointerDeviceType deviceType)
    {
        TouchContact contact = new TouchContact(id);
        contact.PreviousPosition = p;
        // CurrentPosition is set only here, so it stays the touch-down point that tap-tolerance
        // tests measure from.
        contact.CurrentPosition = p;
        this.contacts.Add(contact);
        this.lastTicks = ticks;
        // A second finger clears the axis locks, and a gesture still in Starting starts at once,
        // without leaving tap tolerance first; the result of StartManipulation is not checked
        // here.
        if (this.contacts.Count > 1)
        {
            this.IsXLocked = false;
            this.IsYLocked = false;
            if (this.state == ManipulationState.Starting)
            {
                this.StartManipulation(deviceType);
            }
        }
    }


    /// <summary>
    /// Only a single tap while Idle opens a gesture; the Starting position is the first contact's
    /// touch-down point, so at least one contact must be registered or GetAt throws.
    /// </summary>
    public void OnTap(uint id, Point p, int tapCount, long ticks, FarPoint.Win.Touch.PointerDeviceType deviceType)
    {
        if (this.state == ManipulationState.Idle && tapCount == 1)
        {
            this.RaiseManipulationStarting(this.contacts.GetAt(0).CurrentPosition, deviceType);
        }
    }

    public void OnTouchMove(uint id, Point p, long ticks, FarPoint.Win.Touch.PointerDeviceType deviceType)
    {
        // Modes stay None until a Starting handler accepts the gesture and again after
        // StopManipulation, so moves outside a gesture do nothing.
        if (this.modes == ManipulationModes.None)
        {
            return;
        }

        if (!this.contacts.ContainsId(id))
        {
            return;
        }

        // A lone contact in Starting must qualify before any processing: it needs a translation
        // mode or a valid pivot, and it must move outside tap tolerance of its touch-down point.
        if (this.state == ManipulationState.Starting && this.contacts.Count == 1)
        {
            bool flag = this.HasPivot();

            if (!this.HasMode(ManipulationModes.TranslateX) && !this.HasMode(ManipulationModes.TranslateY) && !flag)
            {
                return;
            }

            if (!TapTolerance.IsWithinTapTolerance(p, this.contacts[id].CurrentPosition))
            {
                // Axis locks come from the absolute offset from the touch-down point and are
                // recomputed on each qualifying move until the gesture leaves Starting: offsets 30
                // and 5 give about 9.5° and lock X, 10 and 60 give about 80.5° and lock Y, and
                // equal offsets give 45° and lock neither.
                int num = Math.Abs(p.X - this.contacts[id].CurrentPosition.X);
                int num2 = Math.Abs(p.Y - this.contacts[id].CurrentPosition.Y);

                this.UpdateAxisLocks(num, num2);
            }
            else
            {
                return;
            }
        }

        // Moves within 20000 ticks of the last processed move or touch down are dropped, not
        // stored, so every sample's elapsedTicks is at least 20000.
        if (ticks - this.lastTicks < 20000L)
        {
            return;
        }

        this.contacts[id].PendingPosition = p;
        
        // With several contacts, processing waits until every contact has a pending position, so
        // each finger contributes one new position; a later move of the same finger before then
        // overwrites its pending value.
        if (this.contacts.Count > 1)
        {
            foreach (TouchContact contact in this.contacts)
            {
                if (contact.PendingPosition == null)
                {
                    return;
                }
            }
        }

        // lastTicks advances only on a processed move, and pending positions become previous ones
        // afterwards, because ProcessMove treats pending as current and previous as the prior
        // step.
        this.ProcessMove(ticks, deviceType);
        this.lastTicks = ticks;

        foreach (TouchContact contact2 in this.contacts)
        {
            if (contact2.PendingPosition != null)
            {
                contact2.PreviousPosition = contact2.PendingPosition.Value;
                contact2.PendingPosition = null;
            }
        }
    }


    /// <summary>
    /// Raises a held Completed stage once and clears it; held args of any other type are dropped.
    /// </summary>
    public void ReleasePendingCompletion(uint id, FarPoint.Win.Touch.PointerDeviceType deviceType)
    {
        if (null != this.pendingArgs)
        {
            if (this.pendingArgs is FarPoint.Win.Touch.ManipulationCompletedEventArgs)
            {
                this.filter.RaiseManipulationStage(ManipulationEventKind.Completed, this.pendingArgs);
            }

            this.pendingArgs = null;
        }
    }

    /// <summary>
    /// Unknown IDs are ignored. In Manipulating, lifting the last contact starts inertia if any
    /// inertia mode is set and completes otherwise, while lifting one of several changes nothing; a
    /// lift in Starting cancels without Completed, and a lift during inertia, from a later touch
    /// down, ends it with Completed.
    /// </summary>
    public void OnTouchUp(uint id, FarPoint.Win.Touch.PointerDeviceType deviceType)
    {
        if (!this.contacts.ContainsId(id))
        {
            return;
        }

        this.contacts.RemoveById(id);

        if (this.state == ManipulationState.Manipulating)
        {
            if (this.contacts.Count == 0)
            {
                if (this.HasMode(ManipulationModes.TranslateInertia) || this.HasMode(ManipulationModes.ScaleInertia) || this.HasMode(ManipulationModes.RotateInertia))
                {
                    this.StartInertia();
                    return;
                }
                this.CompleteManipulation();
            }
        }
        else
        {
            if (this.state == ManipulationState.Manipulating || this.state == ManipulationState.Inertia)
            {
                this.CompleteManipulation();
            }
            else if (this.state == ManipulationState.Starting)
            {
                this.StopManipulation(false);
            }
        }
    }

    /// <summary>
    /// Folds one step into the cumulative totals and a sample before any event is raised, so
    /// Started and the first Delta already include this step.
    /// </summary>
    private void ProcessMove(long ticks, FarPoint.Win.Touch.PointerDeviceType deviceType)
    {
        int deltaX;
        int deltaY;
        Point center;
        ComputeTranslation(out deltaX, out deltaY, out center);

        double expansion;
        double scale;
        double rotation;
        ComputeRotationAndScale(out rotation, out scale, out expansion);

        this.cumulativeX += deltaX;
        this.cumulativeY += deltaY;
        this.cumulativeScale *= scale;
        this.cumulativeRotation += rotation;
        this.cumulativeExpansion += expansion;
        // elapsedTicks is the time since the previous processed move or touch down, and it is the
        // divisor for the velocity rates.
        this.samples.Add(new MotionSample
        {
            expansion = expansion,
            rotation = rotation,
            elapsedTicks = ticks - this.lastTicks,
            translationX = deltaX,
            translationY = deltaY
        });
        this.lastDeviceType = deviceType;
        this.lastCenter = center;

        // The first processed move starts a gesture that is in Starting; unless the Started
        // handler asks for completion, the same step falls through and raises a Delta. Moves
        // during inertia only update the totals.
        if (this.state == ManipulationState.Starting || this.state == ManipulationState.Manipulating)
        {
            if (this.state == ManipulationState.Starting)
            {
                bool flag = this.StartManipulation(deviceType);

                if (flag)
                {
                    return;
                }
            }

            ManipulationDelta manipulationDelta1 = new ManipulationDelta
            {
                Expansion = (float)expansion,
                Rotation = (float)rotation,
                Scale = (float)scale,
                Translation = new Point(deltaX, deltaY)
            };

            ManipulationVelocities manipulationVelocities = new ManipulationVelocities(this.samples);

            FarPoint.Win.Touch.ManipulationDeltaEventArgs manipulationDeltaEventArgs = new FarPoint.Win.Touch.ManipulationDeltaEventArgs(this.GetCumulative(), manipulationDelta1, false, center, deviceType, manipulationVelocities);

            this.filter.RaiseManipulationStage(ManipulationEventKind.Delta, manipulationDeltaEventArgs);
            // A Delta handler that calls Complete ends the gesture at once with Completed, and no
            // inertia follows.
            if (manipulationDeltaEventArgs.IsComplete)
            {
                this.CompleteManipulation();
                return;
            }
        }
    }

    /// <summary>
    /// The state becomes Manipulating before Started is raised; a true TargetControl on the args
    /// completes at once and returns true, so ProcessMove raises no Delta.
    /// </summary>
    private bool StartManipulation(FarPoint.Win.Touch.PointerDeviceType deviceType)
    {
        this.state = ManipulationState.Manipulating;

        FarPoint.Win.Touch.ManipulationStartedEventArgs manipulationStartedEventArgs = new FarPoint.Win.Touch.ManipulationStartedEventArgs(this.contacts.Count, this.GetCumulative(), this.contacts.GetAt(0).CurrentPosition, deviceType);

        this.filter.RaiseManipulationStage(ManipulationEventKind.Started, manipulationStartedEventArgs);
        if (manipulationStartedEventArgs.TargetControl)
        {
            this.CompleteManipulation();
            return true;
        }
        return false;
    }

    private void UpdateAxisLocks(int num, int num2)
    {
        bool xLocked;
        bool yLocked;
        AxisDirectionClassifier.Classify(num, num2, out xLocked, out yLocked);

        this.IsXLocked = xLocked;
        this.IsYLocked = yLocked;
    }

    /// <summary>
    /// Deltas are the centroid shift truncated toward zero at each step, and fractions are not
    /// carried: one of two fingers moving 1 pixel shifts the centroid 0.5, which gives 0.
    /// </summary>
    private void ComputeTranslation(out int deltaX, out int deltaY, out Point center)
    {
        deltaX = 0;
        deltaY = 0;

        PointF currentCenter;
        PointF previousCenter;
        this.ComputeCenters(out currentCenter, out previousCenter);

        center = new Point((int)currentCenter.X, (int)currentCenter.Y);
        deltaX = (int)(currentCenter.X - previousCenter.X);
        deltaY = (int)(currentCenter.Y - previousCenter.Y);
    }

    /// <summary>
    /// A single contact gets rotation only with the Rotate mode and a valid pivot, and its scale
    /// stays 1; several contacts use the multi-touch path, which also sets scale and expansion.
    /// Both paths give radians, which are converted to degrees once here.
    /// </summary>
    private void ComputeRotationAndScale(out double rotation, out double scale, out double expansion)
    {
        rotation = 0.0;
        scale = 1.0;
        expansion = 0.0;
        if (this.HasMode(ManipulationModes.Rotate) && this.contacts.Count == 1 && this.HasPivot())
        {
            rotation = ComputePivotRotation(this.contacts.GetAt(0).PendingPosition.Value, this.contacts.GetAt(0).PreviousPosition, this.pivot);
        }
        if (this.contacts.Count > 1)
        {
            this.ComputeMultiTouchRotationAndScale(out rotation, out scale, out expansion);
        }
        rotation = rotation / 3.1415926535897931 * 180.0;
    }

    /// <summary>
    /// A contact counts toward scale only if its previous and current distances from the matching
    /// centroids are both at least minimumDistance, which keeps fingers near the center from
    /// inflating the ratio; angles are measured about the pivot center if there is one, otherwise
    /// about each step's centroid.
    /// </summary>
    private void ComputeMultiTouchRotationAndScale(out double rotation, out double scale, out double expansion)
    {
        PointF currentCenter, previousCenter;
        this.ComputeCenters(out currentCenter, out previousCenter);

        bool flag2 = this.HasPivot();
        Point centerPoint = (flag2 ? this.pivot.Center : Point.Empty);
        rotation = 0.0;
        scale = 1.0;
        expansion = 0.0;
        int num = 0;
        int num2 = 0;
        double num3 = 0.0;
        double num4 = 0.0;

        for (int i = 0; i < this.contacts.Count; i++)
        {
            Point point1 = this.contacts.GetAt(i).PendingPosition.Value;
            Point point2 = this.contacts.GetAt(i).PreviousPosition;
            double num5 = Distance(point1, currentCenter);
            double num6 = Distance(point2, previousCenter);
            PointF pointF1 = flag2 ? new PointF(point2.X - centerPoint.X, point2.Y - centerPoint.Y) : new PointF(point2.X - previousCenter.X, point2.Y - previousCenter.Y);
            PointF pointF2 = flag2 ? new PointF(point1.X - centerPoint.X, point1.Y - centerPoint.Y) : new PointF(point1.X - currentCenter.X, point1.Y - currentCenter.Y);
            double num7 = Distance(point2, centerPoint);
            double num8 = Distance(point1, centerPoint);

            if (num6 >= this.minimumDistance && num5 >= this.minimumDistance)
            {
                num2++;
                num3 += num5;
                num4 += num6;
                if (!flag2 || num7 >= this.minimumDistance)
                {
                    if (num8 >= this.minimumDistance)
                    {
                        double angle = ComputeAngle(pointF1, pointF2);
                        rotation += angle;
                        num++;
                    }
                }
            }
        }

        // Rotation is the mean angle of the contacts that qualified, and zero without the Rotate
        // mode.
        if (num > 0 && this.HasMode(ManipulationModes.Rotate))
        {
            rotation /= num;
        }
        else
        {
            rotation = 0.0;
        }

        // Example: two fingers each 50 from the previous centroid and 60 from the current one give
        // sums 120 and 100, so scale 1.2, expansion 10 and averageDistance 60. Inertia later turns
        // expansion into scale with averageDistance, and 0 keeps inertial scale at 1.
        if (num2 > 0 && this.HasMode(ManipulationModes.Scale))
        {
            scale = num3 / num4;
            expansion = (num3 - num4) / num2;
            this.averageDistance = num3 / num2;
            return;
        }
        this.averageDistance = 0.0;
    }

    /// <summary>
    /// Rotation of one contact about the pivot center, damped by the weight min(1, (d / Radius)^4),
    /// where d is the previous distance: half the radius gives 0.0625, and the radius or beyond
    /// gives 1. A NaN angle gives no rotation.
    /// </summary>
    private static double ComputePivotRotation(PointF current, PointF previous, FarPoint.Win.Touch.ManipulationPivot pivot)
    {
        PointF pivotCenter = new PointF(pivot.Center.X, pivot.Center.Y);
        PointF previousVector = new PointF(previous.X - pivotCenter.X, previous.Y - pivotCenter.Y);
        PointF currentVector = new PointF(current.X - pivotCenter.X, current.Y - pivotCenter.Y);
        double weight = (float)Math.Min(1.0, Math.Pow(Distance(previous, pivotCenter) / pivot.Radius, 4.0));
        double angle = ComputeAngle(previousVector, currentVector);
        if (double.IsNaN(angle))
        {
            return 0.0;
        }
        return angle * weight;
    }

    /// <summary>
    /// Signed difference of the two Atan2 angles, wrapped into the range -π to π so a small turn
    /// across the negative X axis stays small: 170° to -170° gives -340°, which wraps to 20°. The
    /// result is rounded to float precision.
    /// </summary>
    public static double ComputeAngle(PointF from, PointF to)
    {
        double single = Math.Atan2((double)to.Y, (double)to.X) - Math.Atan2((double)from.Y, (double)from.X);

        if (single > 3.1415926535897931)
        {
            single -= 6.2831853071795862;
        }
        else if (single < -3.1415926535897931)
        {
            single += 6.2831853071795862;
        }

        return (float)single;
    }

    /// <summary>
    /// True when any flag of the argument is set in the active modes, so a combined argument acts
    /// as an any-of test.
    /// </summary>
    private bool HasMode(ManipulationModes manipulationModes)
    {
        return (this.modes & manipulationModes) != ManipulationModes.None;
    }

    private static double Distance(PointF from, PointF to)
    {
        return Math.Sqrt((double)((to.X - from.X) * (to.X - from.X) + (to.Y - from.Y) * (to.Y - from.Y)));
    }

    /// <summary>
    /// Means of the previous and pending positions of all contacts; every contact needs a pending
    /// position or Value throws, and OnTouchMove ensures this before ProcessMove.
    /// </summary>
    private void ComputeCenters(out PointF currentCenter, out PointF previousCenter)
    {
        float num = 0.0f;
        float num2 = 0.0f;
        float num3 = 0.0f;
        float num4 = 0.0f;

        foreach (TouchContact contact in this.contacts)
        {
            num += contact.PreviousPosition.X;
            num2 += contact.PreviousPosition.Y;
            num3 += contact.PendingPosition.Value.X;
            num4 += contact.PendingPosition.Value.Y;
        }
        currentCenter = new PointF(num3 / this.contacts.Count, num4 / this.contacts.Count);
        previousCenter = new PointF(num / this.contacts.Count, num2 / this.contacts.Count);
    }

    /// <summary>
    /// A pivot with a NaN Radius counts as no pivot.
    /// </summary>
    private bool HasPivot()
    {
        return this.pivot != null && !double.IsNaN(this.pivot.Radius);
    }

    /// <summary>
    /// The Starting handler may change Mode and Pivot. Its Mode is kept in StartingModes even when
    /// None, which cancels through StopManipulation(false); otherwise its modes and pivot become
    /// active and the state becomes Starting.
    /// </summary>
    private bool RaiseManipulationStarting(Point point, FarPoint.Win.Touch.PointerDeviceType deviceType)
    {
        FarPoint.Win.Touch.ManipulationStartingEventArgs manipulationStartingEventArgs = new FarPoint.Win.Touch.ManipulationStartingEventArgs(this.modes, null, point, deviceType);

        this.filter.RaiseManipulationStage(ManipulationEventKind.Starting, manipulationStartingEventArgs);

        this.StartingModes = manipulationStartingEventArgs.Mode;

        if (manipulationStartingEventArgs.Mode == ManipulationModes.None)
        {
            this.StopManipulation(false);
            return false;
        }
        this.modes = manipulationStartingEventArgs.Mode;
        this.pivot = manipulationStartingEventArgs.Pivot;
        this.state = ManipulationState.Starting;
        return true;
    }

    public void CompleteManipulation()
    {
        this.StopManipulation(true);
    }

    /// <summary>
    /// Whether inertia was running is read before the state resets and becomes the Completed
    /// IsInertial flag; the timer stops first, so no tick runs on reset state.
    /// </summary>
    public void StopManipulation(bool raiseCompleted)
    {
        bool flag = this.state == ManipulationState.Inertia;
        this.state = ManipulationState.Idle;
        if (null != this.inertiaTimer)
        {
            this.inertiaTimer.Stop();
            this.inertiaTimer.Dispose();
            this.inertiaTimer = null;
        }
        if (raiseCompleted)
        {
            // The Completed velocities are built from the samples before they are cleared below.
            FarPoint.Win.Touch.ManipulationCompletedEventArgs manipulationCompletedEventArgs = new FarPoint.Win.Touch.ManipulationCompletedEventArgs(this.GetCumulative(), flag, System.Drawing.Point.Round(this.lastCenter), this.lastDeviceType, new ManipulationVelocities(this.samples));
            if (this.IsInertiaActive)
            {
                this.pendingArgs = manipulationCompletedEventArgs;
            }
            else
            {
                this.filter.RaiseManipulationStage(ManipulationEventKind.Completed, manipulationCompletedEventArgs);
            }
        }
        this.samples.Clear();
        // Clearing the contacts forgets fingers that are still down, so their later moves and
        // lifts are ignored until a new touch down.
        this.contacts.ClearAll();
        this.pivot = null;
        this.cumulativeX = 0.0;
        this.cumulativeY = 0.0;
        // cumulativeScale returns to 1 because it is multiplied, not summed.
        this.cumulativeScale = 1.0;
        this.cumulativeRotation = 0.0;
        this.cumulativeExpansion = 0.0;
        this.IsXLocked = false;
        this.IsYLocked = false;
        this.modes = ManipulationModes.None;
    }

    /// <summary>
    /// Release velocities come from the samples, and each channel is zeroed unless its inertia mode
    /// is set; if all four are zero the gesture completes without InertiaStarting. Otherwise
    /// behaviors built from the velocities go to the InertiaStarting handler and are read back.
    /// </summary>
    private void StartInertia()
    {
        // The handler binds this processor to a fresh InertiaState, so every timer tick updates
        // that run's velocities and residuals.
        TouchManipulationProcessor.InertiaTickHandler handler = new TouchManipulationProcessor.InertiaTickHandler();
        handler.processor = this;
        handler.inertia = new TouchManipulationProcessor.InertiaState();

        FarPoint.Win.Touch.ManipulationVelocities manipulationVelocities = new FarPoint.Win.Touch.ManipulationVelocities(this.samples);

        handler.inertia.linearVelocityX = (this.HasMode(ManipulationModes.TranslateInertia) ? manipulationVelocities.Linear.X : 0.0f);
        handler.inertia.linearVelocityY = (this.HasMode(ManipulationModes.TranslateInertia) ? manipulationVelocities.Linear.Y : 0.0f);
        handler.inertia.expansionVelocity = (this.HasMode(ManipulationModes.ScaleInertia) ? manipulationVelocities.Expansion : 0.0f);
        handler.inertia.angularVelocity = (this.HasMode(ManipulationModes.RotateInertia) ? manipulationVelocities.Angular : 0.0f);

        if (handler.inertia.linearVelocityX == 0.0 && handler.inertia.linearVelocityY == 0.0 && handler.inertia.expansionVelocity == 0.0 && handler.inertia.angularVelocity == 0.0)
        {
            this.CompleteManipulation();
            return;
        }
        handler.inertia.translationBehavior = new FarPoint.Win.Touch.InertiaTranslationBehavior(handler.inertia.linearVelocityX, handler.inertia.linearVelocityY);
        handler.inertia.expansionBehavior = new FarPoint.Win.Touch.InertiaExpansionBehavior(handler.inertia.expansionVelocity);
        handler.inertia.rotationBehavior = new FarPoint.Win.Touch.InertiaRotationBehavior(handler.inertia.angularVelocity);
        manipulationVelocities = new FarPoint.Win.Touch.ManipulationVelocities(handler.inertia.linearVelocityX, handler.inertia.linearVelocityY, handler.inertia.angularVelocity, handler.inertia.expansionVelocity);

        FarPoint.Win.Touch.ManipulationInertiaStartingEventArgs manipulationInertiaStartingEventArgs = new FarPoint.Win.Touch.ManipulationInertiaStartingEventArgs(this.GetCumulative(), default(ManipulationDelta), this.lastDeviceType, manipulationVelocities, handler.inertia.expansionBehavior, handler.inertia.rotationBehavior, handler.inertia.translationBehavior);

        this.filter.RaiseManipulationStage(ManipulationEventKind.InertiaStarting, manipulationInertiaStartingEventArgs);
        handler.inertia.translationBehavior = manipulationInertiaStartingEventArgs.TranslationBehavior;
        handler.inertia.expansionBehavior = manipulationInertiaStartingEventArgs.ExpansionBehavior;
        handler.inertia.rotationBehavior = manipulationInertiaStartingEventArgs.RotationBehavior;
        
        // Defaults apply when a behavior comes back without positive values. Velocities and
        // decelerations are per 10000 ticks, which is one millisecond of DateTime ticks: at 0.2
        // per millisecond, a deceleration of 0.002 stops the motion after 100 ms.
        if (handler.inertia.translationBehavior.DisplacementX <= 0.0 && handler.inertia.translationBehavior.DisplacementY <= 0.0)
        {
            handler.inertia.translationBehavior.Deceleration = 0.0096;
        }
        if (handler.inertia.expansionBehavior.Deceleration <= 0.0)
        {
            handler.inertia.expansionBehavior.Deceleration = 0.002;
        }
        if (handler.inertia.rotationBehavior.Deceleration <= 0.0)
        {
            handler.inertia.rotationBehavior.Deceleration = 0.003;
        }
        // Inertia timing uses DateTime.UtcNow ticks, and the state becomes Inertia before the
        // timer runs, so IsInertiaActive and OnTouchUp see it.
        long ticks = DateTime.UtcNow.Ticks;
        handler.inertia.startTicks = ticks;
        handler.inertia.lastTicks = ticks;
        this.state = ManipulationState.Inertia;
        // A WinForms Timer raises Tick on the UI thread; each tick measures the real elapsed time,
        // so longer actual intervals only make the steps larger.
        this.inertiaTimer = new System.Windows.Forms.Timer();
        this.inertiaTimer.Interval = 1;
        this.inertiaTimer.Start();
        this.inertiaTimer.Tick += new System.EventHandler(handler.OnTimerTick);
    }

    /// <summary>
    /// Each velocity is decelerated over the real time since the last tick, and the mean of the old
    /// and new velocity times that time gives this step's motion: 0.5 with deceleration 0.0096 over
    /// 160000 ticks becomes 0.3464, a mean of 0.4232 and about 6.77 pixels.
    /// </summary>
    private void OnInertiaTick(TouchManipulationProcessor.InertiaState inertia)
    {
        DateTime utcNow = DateTime.UtcNow;
        long ticks = utcNow.Ticks;
        long num2 = ticks - inertia.lastTicks;
        double velocityX = inertia.linearVelocityX;
        double velocityY = inertia.linearVelocityY;
        double expansionVelocity = inertia.expansionVelocity;
        double rotationVelocity = inertia.angularVelocity;
        inertia.linearVelocityX = this.ApplyDeceleration(num2, inertia.translationBehavior.DisplacementX, inertia.linearVelocityX);
        inertia.linearVelocityY = this.ApplyDeceleration(num2, inertia.translationBehavior.DisplacementY, inertia.linearVelocityY);
        inertia.expansionVelocity = this.ApplyDeceleration(num2, inertia.expansionBehavior.Deceleration, inertia.expansionVelocity);
        inertia.angularVelocity = this.ApplyDeceleration(num2, inertia.rotationBehavior.Deceleration, inertia.angularVelocity);
        velocityX = (velocityX + inertia.linearVelocityX) / 2.0;
        velocityY = (velocityY + inertia.linearVelocityY) / 2.0;
        expansionVelocity = (expansionVelocity + inertia.expansionVelocity) / 2.0;
        rotationVelocity = (rotationVelocity + inertia.angularVelocity) / 2.0;
        inertia.lastTicks = ticks;
        bool flag = false;
        // The run ends when all four mean velocities are effectively zero.
        if (IsNearZero(velocityX) && IsNearZero(velocityY) && IsNearZero(expansionVelocity) && IsNearZero(rotationVelocity))
        {
            flag = true;
        }
        double deltaX = num2 * velocityX / 10000.0;
        double deltaY = num2 * velocityY / 10000.0;
        double deltaExpansion = num2 * expansionVelocity / 10000.0;
        double deltaRotation = num2 * rotationVelocity / 10000.0;
        double deltaScale = 1.0;

        // Expansion becomes scale against averageDistance: 60 with expansion 3 gives (60 + 6) / 60
        // = 1.1. A shrink that would make the span negative is limited so that the span becomes 2:
        // with 10 and -6, expansion becomes -4 and scale 0.2.
        if (this.averageDistance > 0.0)
        {
            if (this.averageDistance + deltaExpansion * 2.0 < 0.0)
            {
                deltaExpansion = -this.averageDistance / 2.0 + 1.0;
            }
            if (this.averageDistance != 0.0)
            {
                deltaScale = (this.averageDistance + deltaExpansion * 2.0) / this.averageDistance;
            }
        }
        this.cumulativeExpansion += deltaExpansion;
        this.cumulativeRotation += deltaRotation;
        this.cumulativeX += deltaX;
        this.cumulativeY += deltaY;
        this.cumulativeScale *= deltaScale;
        this.averageDistance += deltaExpansion;
        // Cumulative totals keep fractional translation, and lastCenter moves with it, so Delta
        // and Completed positions follow the inertia.
        this.lastCenter = new PointF((float)((double)this.lastCenter.X + deltaX), (float)((double)this.lastCenter.Y + deltaY));
        // Residuals carry sub-pixel translation between ticks because Delta translations are whole
        // pixels: 0.4 per tick emits 1 pixel on the third tick and keeps 0.2.
        inertia.residualX += deltaX;
        inertia.residualY += deltaY;
        if (flag)
        {
            // On the final tick the remainder is rounded and sent as a last Delta; if it rounds to
            // zero on both axes, the gesture completes without one.
            deltaX = Math.Round(inertia.residualX);
            deltaY = Math.Round(inertia.residualY);
            if (IsNearZero(deltaX) && IsNearZero(deltaY))
            {
                this.CompleteManipulation();
                return;
            }
        }
        else
        {
            if (Math.Abs(inertia.residualX) >= 1.0)
            {
                deltaX = (int)inertia.residualX;
                inertia.residualX -= deltaX;
            }
            if (Math.Abs(inertia.residualY) >= 1.0)
            {
                deltaY = (int)inertia.residualY;
                inertia.residualY -= deltaY;
            }
        }

        FarPoint.Win.Touch.ManipulationDelta currentDelta = new FarPoint.Win.Touch.ManipulationDelta
        {
            Translation = new Point((int)deltaX, (int)deltaY),
            Scale = (float)deltaScale,
            Expansion = (float)deltaExpansion,
            Rotation = (float)deltaRotation
        };
        FarPoint.Win.Touch.ManipulationVelocities manipulationVelocities = new FarPoint.Win.Touch.ManipulationVelocities(inertia.linearVelocityX, inertia.linearVelocityY, inertia.angularVelocity, inertia.expansionVelocity);
        FarPoint.Win.Touch.ManipulationDeltaEventArgs manipulationDeltaEventArgs = new FarPoint.Win.Touch.ManipulationDeltaEventArgs(this.GetCumulative(), currentDelta, true, Point.Round(this.lastCenter), this.lastDeviceType, manipulationVelocities);

        // Inertial Delta stages carry the decelerated velocities and IsInertial true; Complete
        // from a handler or the final tick ends the run through CompleteManipulation, which stops
        // the timer.
        this.filter.RaiseManipulationStage(ManipulationEventKind.Delta, manipulationDeltaEventArgs);
        if (manipulationDeltaEventArgs.IsComplete)
        {
            this.CompleteManipulation();
            return;
        }
        if (flag)
        {
            this.CompleteManipulation();
            return;
        }
    }

    /// <summary>
    /// Moves velocity toward zero by deceleration × ticks / 10000 and clamps at zero instead of
    /// reversing: 0.05 with 0.0096 over 100000 ticks would give -0.046, so the result is 0.
    /// </summary>
    private double ApplyDeceleration(long num, double deceleration, double velocity)
    {
        if (IsNearZero(velocity))
        {
            return 0.0;
        }
        double result;
        if (velocity < 0.0)
        {
            result = velocity + deceleration * num / 10000.0;
        }
        else
        {
            result = velocity - deceleration * num / 10000.0;
        }
        if ((result < 0.0 && velocity > 0.0) || (result > 0.0 && velocity < 0.0))
        {
            result = 0.0;
        }
        return result;
    }

    /// <summary>
    /// Snapshot of the totals for event args; translation is truncated toward zero, so -2.7 becomes
    /// -2.
    /// </summary>
    private FarPoint.Win.Touch.ManipulationDelta GetCumulative()
    {
        return new FarPoint.Win.Touch.ManipulationDelta
        {
            Expansion = (float)this.cumulativeExpansion,
            Rotation = (float)this.cumulativeRotation,
            Scale = (float)this.cumulativeScale,
            Translation = new Point((int)this.cumulativeX, (int)this.cumulativeY)
        };
    }

    /// <summary>
    /// The tolerance is about 2.2e-16, so only values that are effectively exact zero pass;
    /// velocities reach it because ApplyDeceleration clamps to 0.0.
    /// </summary>
    private static bool IsNearZero(double value)
    {
        return Math.Abs(value) <= 2.2204460492503131E-16;
    }

    /// <summary>
    /// Set by a lone contact's qualifying moves while Starting; cleared when a second contact lands
    /// and on stop.
    /// </summary>
    internal bool IsXLocked
    {
        get
        {
            return this.isXLocked;
        }
        private set
        {
            this.isXLocked = value;
        }
    }

    internal bool IsYLocked
    {
        get
        {
            return this.isYLocked;
        }
        private set
        {
            this.isYLocked = value;
        }
    }

    /// <summary>
    /// None when Idle, and None for a lone Starting contact without a translation mode or whose
    /// native pointer position, converted to client coordinates, is still within tap tolerance of
    /// its touch-down point; every other case gives Manipulation.
    /// </summary>
    public InteractionResult CurrentInteraction
    {
        get
        {
            if (this.state == ManipulationState.Idle)
            {
                return InteractionResult.None;
            }
            if (this.state == ManipulationState.Starting && this.contacts.Count == 1)
            {
                if (!this.HasMode(ManipulationModes.TranslateX) && !this.HasMode(ManipulationModes.TranslateY))
                {
                    return InteractionResult.None;
                }
                TouchContact contact = this.contacts.GetAt(0);

                NativeTouchMethods.PointerInfo pointerInfo;
                NativeTouchMethods.GetPointerInfo(contact.ID, out pointerInfo);

                Point point = new Point(pointerInfo.pixelLocation.x, pointerInfo.pixelLocation.y);
                point = NativeTouchMethods.ScreenToClient(null, point);
                if (TapTolerance.IsWithinTapTolerance(point, contact.CurrentPosition))
                {
                    return InteractionResult.None;
                }
            }
            return InteractionResult.Manipulation;
        }
    }

    /// <summary>
    /// Mode from the last Starting handler, kept after StopManipulation, unlike the active modes.
    /// </summary>
    public ManipulationModes StartingModes
    {
        get
        {
            return this.startingModes;
        }
        private set
        {
            this.startingModes = value;
        }
    }

    public bool IsInertiaActive
    {
        get
        {
            return this.state == ManipulationState.Inertia;
        }
    }

    /// <summary>
    /// Velocities, behaviors and tick time of one inertia run; residualX and residualY hold
    /// translation that has not been emitted yet.
    /// </summary>
    private class InertiaState
    {
        public double linearVelocityX;
        public double linearVelocityY;
        public double expansionVelocity;
        public double angularVelocity;
        public FarPoint.Win.Touch.InertiaTranslationBehavior translationBehavior;
        public FarPoint.Win.Touch.InertiaExpansionBehavior expansionBehavior;
        public FarPoint.Win.Touch.InertiaRotationBehavior rotationBehavior;
        public long startTicks;
        public long lastTicks;
        public double residualX;
        public double residualY;
    }

    /// <summary>
    /// Timer Tick target that forwards to OnInertiaTick with its own run's state.
    /// </summary>
    private sealed class InertiaTickHandler
    {
        public TouchManipulationProcessor processor;
        public TouchManipulationProcessor.InertiaState inertia;

        internal void OnTimerTick(object sender, EventArgs e)
        {
            this.processor.OnInertiaTick(this.inertia);
        }
    }

    private double cumulativeX;
    private double cumulativeY;
    private double cumulativeScale = 1.0;
    private double cumulativeExpansion;
    private double cumulativeRotation;
    /// <summary>
    /// Mean finger distance from the centroid at the last multi-touch step, changed by inertial
    /// expansion; 0 disables inertial scale.
    /// </summary>
    private double averageDistance;
    /// <summary>
    /// Centroid of the last processed step, moved during inertia and rounded for Completed.
    /// </summary>
    private PointF lastCenter;
    /// <summary>
    /// Pixels a contact must be from the centroid to count toward scale and rotation.
    /// </summary>
    private double minimumDistance = 20.0;
    private ManipulationState state;
    /// <summary>
    /// Ticks of the last touch down or processed move, used by the move throttle and for sample
    /// durations.
    /// </summary>
    private long lastTicks;
    private bool isXLocked;
    private bool isYLocked;
    private ManipulationPivot pivot;
    private TouchContactCollection contacts = new TouchContactCollection();
    private ManipulationModes modes;
    private System.Windows.Forms.Timer inertiaTimer;
    private FarPoint.Win.Touch.PointerDeviceType lastDeviceType;
    /// <summary>
    /// Completed args held until ReleasePendingCompletion raises them.
    /// </summary>
    private FarPoint.Win.Touch.TouchRoutedEventArgs pendingArgs;
    /// <summary>
    /// Recent step samples that give release velocities; cleared on stop.
    /// </summary>
    private MotionSampleBuffer samples = new MotionSampleBuffer();
    private ManipulationModes startingModes;
    private ITouchMessageFilter filter;
}
