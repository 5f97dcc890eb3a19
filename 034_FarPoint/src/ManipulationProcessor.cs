/*
 * Turns touch contacts into manipulation gestures. Callers add, move and remove contacts by id,
 * and the processor accumulates translation, rotation and scale, handing starting, started, delta,
 * inertia-starting and completed args to host.so. A gesture needs AddContact before
 * BeginManipulation, which asks the host for modes and a pivot. UpdateContact then feeds
 * ProcessDelta, which computes each step and adds it to running totals. When the last finger lifts
 * after a start, the processor either completes or, if an inertia mode is set, runs a Windows
 * Forms timer that issues decaying deltas until velocities reach zero. Finish resets every total,
 * so each gesture starts from zero.
 */
using FarPoint.Win.Touch;
using System;
using System.Drawing;
using System.Windows.Forms;

#nullable disable
internal class ManipulationProcessor
{
  /// <summary>
  /// Running totals since the gesture began; scale multiplies from 1 while the others add from 0,
  /// and Finish restores these start values.
  /// </summary>
  private double cumulativeTranslationX;
  private double cumulativeTranslationY;
  private double cumulativeScale = 1.0;
  private double cumulativeRotation;
  private double cumulativeExpansion;
  /// <summary>
  /// Centroid of the last processed step, shifted further by inertia translation and rounded into
  /// the completed and inertia delta args.
  /// </summary>
  private PointF lastOrigin;
  /// <summary>
  /// Mean finger distance from the centroid in the last multi-touch step, or 0 when no finger
  /// qualified; inertia uses it to turn expansion into a scale factor.
  /// </summary>
  private double currentRadius;
  private PointerDeviceType lastDeviceType;
  private long lastTimestamp;
  /// <summary>
  /// Set to b in RaiseStarting, to c in RaiseStarted, to d in StartInertia, and back to a in
  /// Finish; ProcessDelta only reports steps while in b or c.
  /// </summary>
  private ManipulationState state;
  private TouchContactCollection contacts = new TouchContactCollection();
  private ManipulationHost host;
  /// <summary>
  /// Fingers closer than this to the centroid are left out of the scale and rotation sums.
  /// </summary>
  private double minimumRadius = 20.0;
  private bool isLockedX = false;
  private bool isLockedY = false;
  private ManipulationPivot pivot;
  /// <summary>
  /// Modes granted by the host in RaiseStarting; None makes UpdateContact ignore every move.
  /// </summary>
  private ManipulationModes mode;
  private Timer inertiaTimer;
  private VelocityHistory history = new VelocityHistory();
  /// <summary>
  /// Completed args held for a later RaisePendingCompleted call.
  /// </summary>
  private TouchRoutedEventArgs pendingEventArgs;
  private ManipulationModes currentMode;

  /// <summary>
  /// Set from AxisLockCalculator on single-finger moves in state b; cleared when a second contact
  /// arrives and on Finish.
  /// </summary>
  internal bool IsLockedX
  {
    get => this.isLockedX;
    private set => this.isLockedX = value;
  }

  internal bool IsLockedY
  {
    get => this.isLockedY;
    private set => this.isLockedY = value;
  }

  /// <summary>
  /// Returns a when in state a. For one finger in state b, it also returns a when no translate mode
  /// is set, or when PointHelper._a returns true for the native touch position (converted by
  /// NativeTouchHelper._af) against the contact's start point. Every other case returns b.
  /// </summary>
  public GestureInputKind GestureKind
  {
    get
    {
      if (this.state == ManipulationState.a)
        return GestureInputKind.a;
      if (this.state == ManipulationState.b && this.contacts.Count == 1)
      {
        if (!this.HasMode(ManipulationModes.TranslateX) && !this.HasMode(ManipulationModes.TranslateY))
          return GestureInputKind.a;
        TouchContact contact = this.contacts.GetAt(0);
        NativeTouchHelper.TouchPointInfo info;
        NativeTouchHelper._bf(contact.ID, out info);
        Point point = new Point(info._g._a, info._g._b);
        point = NativeTouchHelper._af(null, point);
        if (PointHelper._a(point, contact._e))
          return GestureInputKind.a;
      }
      return GestureInputKind.b;
    }
  }

  public ManipulationModes CurrentMode
  {
    get => this.currentMode;
    private set => this.currentMode = value;
  }

  /// <summary>
  /// True only while the inertia timer phase, state d, is running.
  /// </summary>
  public bool IsInertia => this.state == ManipulationState.d;

  public ManipulationProcessor(ManipulationHost host) => this.host = host;

  /// <summary>
  /// Stores the start point (_e) and the last processed point (_f) as the same position; the
  /// collection throws on a duplicate id. A second or later contact clears the axis locks and, in
  /// state b, raises the started args at once, without waiting for movement.
  /// </summary>
  public void AddContact(uint id, Point position, long timestamp, PointerDeviceType deviceType)
  {
    TouchContact contact = new TouchContact(id)
    {
      _f = position,
      _e = position
    };
    this.contacts.Add(contact);
    this.lastTimestamp = timestamp;
    if (this.contacts.Count <= 1)
      return;
    this.IsLockedX = false;
    this.IsLockedY = false;
    if (this.state != ManipulationState.b)
      return;
    this.RaiseStarted(deviceType);
  }

  /// <summary>
  /// Only the first contact of a processor in state a triggers the starting args. AddContact must
  /// already have stored that contact, because its start point is read from index 0.
  /// </summary>
  public void BeginManipulation(uint id, Point position, int contactCount, long timestamp, PointerDeviceType deviceType)
  {
    if (this.state != ManipulationState.a || contactCount != 1)
      return;
    this.RaiseStarting(this.contacts.GetAt(0)._e, deviceType);
  }

  /// <summary>
  /// Ignores unknown ids and runs only while a mode is granted. With one finger in state b, a
  /// position for which PointHelper._a returns true against the start point is ignored. Any other
  /// position updates the axis locks from its absolute distance to the start point.
  /// </summary>
  public void UpdateContact(uint id, Point position, long timestamp, PointerDeviceType deviceType)
  {
    if (this.mode == ManipulationModes.None || !this.contacts.ContainsId(id))
      return;
    if (this.state == ManipulationState.b && this.contacts.Count == 1)
    {
      bool hasPivot = this.HasPivot();
      // A lone finger can only act when a translate mode or a usable pivot is available.
      if (!this.HasMode(ManipulationModes.TranslateX) && !this.HasMode(ManipulationModes.TranslateY) && !hasPivot)
        return;
      if (!PointHelper._a(position, this.contacts[id]._e))
      {
        int dx = Math.Abs(position.X - this.contacts[id]._e.X);
        int dy = Math.Abs(position.Y - this.contacts[id]._e.Y);
        this.UpdateAxisLocks(dx, dy);
      }
      else
        return;
    }
    // Updates less than 20000 timestamp units after the last processed step are dropped, and
    // lastTimestamp is left unchanged.
    if (timestamp - this.lastTimestamp < 20000L)
      return;
    // The new point stays pending in _g. ComputeCentroids reads _g.Value for every contact, so
    // with several fingers ProcessDelta waits until each one has a pending point.
    this.contacts[id]._g = new Point?(position);
    if (this.contacts.Count > 1)
    {
      foreach (TouchContact contact in this.contacts)
      {
        if (!contact._g.HasValue)
          return;
      }
    }
    this.ProcessDelta(timestamp, deviceType);
    // Updated only after ProcessDelta, because the history sample measures its interval against
    // the previous timestamp.
    this.lastTimestamp = timestamp;
    // Pending points become the previous points (_f) for the next step, and _g is emptied.
    foreach (TouchContact contact in this.contacts)
    {
      if (contact._g.HasValue)
      {
        contact._f = contact._g.Value;
        contact._g = new Point?();
      }
    }
  }

  /// <summary>
  /// Hands over parked completed args, then discards whatever was pending, whatever its type.
  /// </summary>
  public void RaisePendingCompleted(uint id, PointerDeviceType deviceType)
  {
    if (this.pendingEventArgs == null)
      return;
    if (this.pendingEventArgs is ManipulationCompletedEventArgs)
      this.host.so(ManipulationEvent.a, this.pendingEventArgs);
    this.pendingEventArgs = null;
  }

  /// <summary>
  /// Ignores unknown ids. In state c, lifting the last finger starts inertia when any inertia mode
  /// is set and completes otherwise. A lift in state d completes at once, and a lift in state b
  /// ends the gesture without completed args.
  /// </summary>
  public void RemoveContact(uint id, PointerDeviceType deviceType)
  {
    if (!this.contacts.ContainsId(id))
      return;
    this.contacts.RemoveById(id);
    if (this.state == ManipulationState.c)
    {
      if (this.contacts.Count != 0)
        return;
      if (this.HasMode(ManipulationModes.TranslateInertia) || this.HasMode(ManipulationModes.ScaleInertia) || this.HasMode(ManipulationModes.RotateInertia))
        this.StartInertia();
      else
        this.Complete();
    }
    else if (this.state == ManipulationState.d)
      this.Complete();
    else if (this.state == ManipulationState.b)
      this.Finish(false);
  }

  /// <summary>
  /// Computes one step from the previous (_f) and pending (_g) points, adds it to the totals and
  /// the history, then reports it. In state b, the first step raises the started args before the
  /// delta. If that handler asks to stop, the gesture completes and no delta is sent. A delta
  /// handler that sets IsComplete also ends the gesture.
  /// </summary>
  private void ProcessDelta(long timestamp, PointerDeviceType deviceType)
  {
    int translationX;
    int translationY;
    Point origin;
    double rotation;
    double scale;
    double expansion;
    this.ComputeTranslation(out translationX, out translationY, out origin);
    this.ComputeRotationAndScale(out rotation, out scale, out expansion);
    this.cumulativeTranslationX += (double) translationX;
    this.cumulativeTranslationY += (double) translationY;
    this.cumulativeScale *= scale;
    this.cumulativeRotation += rotation;
    this.cumulativeExpansion += expansion;
    // _a is the interval since the last processed step, so lastTimestamp must still hold the old
    // value at this point.
    this.history.Push(new DeltaSample()
    {
      _e = expansion,
      _d = rotation,
      _a = timestamp - this.lastTimestamp,
      _b = translationX,
      _c = translationY
    });
    this.lastDeviceType = deviceType;
    this.lastOrigin = (PointF) origin;
    if (this.state != ManipulationState.b && this.state != ManipulationState.c)
      return;
    if (this.state != ManipulationState.b || !this.RaiseStarted(deviceType))
    {
      ManipulationDelta delta = new ManipulationDelta()
      {
        Expansion = (float) expansion,
        Rotation = (float) rotation,
        Scale = (float) scale,
        Translation = new Point(translationX, translationY)
      };
      ManipulationVelocities velocities = new ManipulationVelocities(this.history);
      ManipulationDeltaEventArgs args = new ManipulationDeltaEventArgs(this.GetCumulativeDelta(), delta, false, origin, deviceType, velocities);
      this.host.so(ManipulationEvent.b, args);
      if (args.IsComplete)
        this.Complete();
    }
  }

  /// <summary>
  /// Switches to state c before handing over the started args, so a delta in the same call is
  /// reported as part of a started gesture. Returns true when the handler set _b and the gesture
  /// was completed.
  /// </summary>
  private bool RaiseStarted(PointerDeviceType deviceType)
  {
    this.state = ManipulationState.c;
    ManipulationStartedEventArgs manipulationStartedEventArgs = new ManipulationStartedEventArgs(this.contacts.Count, this.GetCumulativeDelta(), this.contacts.GetAt(0)._e, deviceType);
    this.host.so(ManipulationEvent.d, manipulationStartedEventArgs);
    if (manipulationStartedEventArgs._b)
    {
      this.Complete();
      return true;
    }
    return false;
  }

  private void UpdateAxisLocks(int dx, int dy)
  {
    bool lockX;
    bool lockY;
    AxisLockCalculator._a(dx, dy, out lockX, out lockY);
    this.IsLockedX = lockX;
    this.IsLockedY = lockY;
  }

  /// <summary>
  /// The centroid shift is truncated toward zero. For example, a centroid moving from (10.0, 5.0)
  /// to (13.8, 4.2) gives (3, 0). Origin is the current centroid, also truncated.
  /// </summary>
  private void ComputeTranslation(out int translationX, out int translationY, out Point origin)
  {
    translationX = 0;
    translationY = 0;
    PointF current;
    PointF previous;
    this.ComputeCentroids(out current, out previous);
    origin = new Point((int) current.X, (int) current.Y);
    translationX = (int) ((double) current.X - (double) previous.X);
    translationY = (int) ((double) current.Y - (double) previous.Y);
  }

  /// <summary>
  /// With one finger, rotation comes only from a usable pivot; with more, the multi-touch result
  /// replaces it. Angles are computed in radians and converted to degrees here, so π/2 becomes 90.
  /// </summary>
  private void ComputeRotationAndScale(out double rotation, out double scale, out double expansion)
  {
    rotation = 0.0;
    scale = 1.0;
    expansion = 0.0;
    if (this.HasMode(ManipulationModes.Rotate) && this.contacts.Count == 1 && this.HasPivot())
      rotation = ManipulationProcessor.ComputePivotRotation((PointF) this.contacts.GetAt(0)._g.Value, (PointF) this.contacts.GetAt(0)._f, this.pivot);
    if (this.contacts.Count > 1)
      this.ComputeMultiTouchRotationAndScale(out rotation, out scale, out expansion);
    rotation = rotation / Math.PI * 180.0;
  }

  /// <summary>
  /// Scale is the ratio of the summed centroid distances after and before the step. For example,
  /// two fingers each 50 from the centroid moving to 60 give 120/100 = 1.2, expansion (120 - 100) /
  /// 2 = 10, and currentRadius 60. Rotation averages the angle each qualifying finger turns around
  /// the pivot center, or around the centroid when there is no pivot. Rotation or scale stays
  /// neutral when its mode is missing or no finger qualified.
  /// </summary>
  private void ComputeMultiTouchRotationAndScale(out double rotation, out double scale, out double expansion)
  {
    PointF currentCentroid;
    PointF previousCentroid;
    this.ComputeCentroids(out currentCentroid, out previousCentroid);
    bool hasPivot = this.HasPivot();
    Point center = hasPivot ? this.pivot.Center : Point.Empty;
    rotation = 0.0;
    scale = 1.0;
    expansion = 0.0;
    int rotationCount = 0;
    int scaleCount = 0;
    double currentDistanceSum = 0.0;
    double previousDistanceSum = 0.0;
    for (int index = 0; index < this.contacts.Count; ++index)
    {
      Point current = this.contacts.GetAt(index)._g.Value;
      Point previous = this.contacts.GetAt(index)._f;
      double currentDistance = ManipulationProcessor.Distance((PointF) current, currentCentroid);
      double previousDistance = ManipulationProcessor.Distance((PointF) previous, previousCentroid);
      PointF previousVector = hasPivot ? new PointF((float) (previous.X - center.X), (float) (previous.Y - center.Y)) : new PointF((float) previous.X - previousCentroid.X, (float) previous.Y - previousCentroid.Y);
      PointF currentVector = hasPivot ? new PointF((float) (current.X - center.X), (float) (current.Y - center.Y)) : new PointF((float) current.X - currentCentroid.X, (float) current.Y - currentCentroid.Y);
      double previousPivotDistance = ManipulationProcessor.Distance((PointF) previous, (PointF) center);
      double currentPivotDistance = ManipulationProcessor.Distance((PointF) current, (PointF) center);
      if (previousDistance >= this.minimumRadius && currentDistance >= this.minimumRadius)
      {
        ++scaleCount;
        currentDistanceSum += currentDistance;
        previousDistanceSum += previousDistance;
        if (!hasPivot || previousPivotDistance >= this.minimumRadius)
        {
          if (currentPivotDistance >= this.minimumRadius)
          {
            double angle = ManipulationProcessor.ComputeAngle(previousVector, currentVector);
            rotation += angle;
            ++rotationCount;
          }
        }
      }
    }
    if (rotationCount > 0 && this.HasMode(ManipulationModes.Rotate))
      rotation /= (double) rotationCount;
    else
      rotation = 0.0;
    if (scaleCount > 0 && this.HasMode(ManipulationModes.Scale))
    {
      scale = currentDistanceSum / previousDistanceSum;
      expansion = (currentDistanceSum - previousDistanceSum) / (double) scaleCount;
      this.currentRadius = currentDistanceSum / (double) scaleCount;
    }
    else
      this.currentRadius = 0.0;
  }

  /// <summary>
  /// Rotation of one finger around the pivot, weighted by min(1, (d / Radius)^4), where d is the
  /// previous distance to the center. At half the radius the weight is 0.0625; at or beyond the
  /// radius it is 1. A NaN angle yields 0.
  /// </summary>
  private static double ComputePivotRotation(PointF current, PointF previous, ManipulationPivot pivot)
  {
    PointF center = new PointF((float) pivot.Center.X, (float) pivot.Center.Y);
    PointF previousVector = new PointF(previous.X - center.X, previous.Y - center.Y);
    PointF currentVector = new PointF(current.X - center.X, current.Y - center.Y);
    double weight = (double) (float) Math.Min(1.0, Math.Pow(ManipulationProcessor.Distance(previous, center) / pivot.Radius, 4.0));
    double angle = ManipulationProcessor.ComputeAngle(previousVector, currentVector);
    return double.IsNaN(angle) ? 0.0 : angle * weight;
  }

  /// <summary>
  /// Signed angle in radians from vector a to vector b, wrapped into [-π, π]. For example, a at
  /// 170° and b at -170° first give -340°, which wraps to +20°. The result is rounded to float
  /// precision.
  /// </summary>
  public static double ComputeAngle(PointF a, PointF b)
  {
    double num = Math.Atan2((double) b.Y, (double) b.X) - Math.Atan2((double) a.Y, (double) a.X);
    if (num > Math.PI)
      num -= Math.PI * 2.0;
    else if (num < -Math.PI)
      num += Math.PI * 2.0;
    return (double) (float) num;
  }

  /// <summary>
  /// True when any bit of value is present in mode.
  /// </summary>
  private bool HasMode(ManipulationModes value) => (this.mode & value) != 0;

  private static double Distance(PointF a, PointF b) => Math.Sqrt((double) ((float) ((double) b.X - (double) a.X) * (float) ((double) b.X - (double) a.X) + ((float) ((double) b.Y - (double) a.Y) * (float) ((double) b.Y - (double) a.Y))));

  /// <summary>
  /// Averages the previous (_f) and pending (_g) positions over all contacts. Every contact must
  /// have a pending point, because _g.Value is read for each one.
  /// </summary>
  private void ComputeCentroids(out PointF current, out PointF previous)
  {
    float previousX = 0.0f;
    float previousY = 0.0f;
    float currentX = 0.0f;
    float currentY = 0.0f;
    float count = (float) this.contacts.Count;
    foreach (TouchContact contact in this.contacts)
    {
      previousX += contact._f.X;
      previousY += contact._f.Y;
      currentX += contact._g.Value.X;
      currentY += contact._g.Value.Y;
    }
    previous = new PointF(previousX / count, previousY / count);
    current = new PointF(currentX / count, currentY / count);
  }

  /// <summary>
  /// A pivot counts only when it is set and its Radius is not NaN.
  /// </summary>
  private bool HasPivot() => this.pivot != null && !double.IsNaN(this.pivot.Radius);

  /// <summary>
  /// Offers the current mode to the host, which may replace Mode and Pivot. CurrentMode records the
  /// reply even when it is None; in that case the gesture ends without completed args and the state
  /// stays a.
  /// </summary>
  private bool RaiseStarting(Point position, PointerDeviceType deviceType)
  {
    ManipulationStartingEventArgs manipulationStartingEventArgs = new ManipulationStartingEventArgs(this.mode, null, position, deviceType);
    this.host.so(ManipulationEvent.e, manipulationStartingEventArgs);
    this.CurrentMode = manipulationStartingEventArgs.Mode;
    if (manipulationStartingEventArgs.Mode == ManipulationModes.None)
    {
      this.Finish(false);
      return false;
    }
    this.mode = manipulationStartingEventArgs.Mode;
    this.pivot = manipulationStartingEventArgs.Pivot;
    this.state = ManipulationState.b;
    return true;
  }

  public void Complete() => this.Finish(true);

  /// <summary>
  /// Returns the state to a, stops and disposes any inertia timer, sends completed args if
  /// requested, then resets totals, history, contacts, pivot, locks and mode. The completed args
  /// are built before the reset, so they carry the final totals and whether inertia was running.
  /// </summary>
  public void Finish(bool raiseCompleted)
  {
    bool wasInertia = this.state == ManipulationState.d;
    this.state = ManipulationState.a;
    if (this.inertiaTimer != null)
    {
      this.inertiaTimer.Stop();
      this.inertiaTimer.Dispose();
      this.inertiaTimer = null;
    }
    if (raiseCompleted)
    {
      ManipulationCompletedEventArgs completedEventArgs = new ManipulationCompletedEventArgs(this.GetCumulativeDelta(), wasInertia, Point.Round(this.lastOrigin), this.lastDeviceType, new ManipulationVelocities(this.history));
      if (this.IsInertia)
        this.pendingEventArgs = completedEventArgs;
      else
        this.host.so(ManipulationEvent.a, completedEventArgs);
    }
    this.history.Clear();
    this.contacts.Clear();
    this.pivot = null;
    this.cumulativeTranslationX = 0.0;
    this.cumulativeTranslationY = 0.0;
    this.cumulativeScale = 1.0;
    this.cumulativeRotation = 0.0;
    this.cumulativeExpansion = 0.0;
    this.IsLockedX = false;
    this.IsLockedY = false;
    this.mode = ManipulationModes.None;
  }

  /// <summary>
  /// Takes release velocities from the history and zeroes each one whose inertia mode is off; if
  /// all are zero, it completes at once. Otherwise the host may replace the three behaviors,
  /// non-positive decelerations get defaults, and a timer with a 1 ms interval drives
  /// ProcessInertiaTick through InertiaTickContext.
  /// </summary>
  private void StartInertia()
  {
    ManipulationProcessor.InertiaTickContext context = new ManipulationProcessor.InertiaTickContext();
    context.processor = this;
    context.inertia = new ManipulationProcessor.InertiaState();
    ManipulationVelocities velocities = new ManipulationVelocities(this.history);
    context.inertia.VelocityX = this.HasMode(ManipulationModes.TranslateInertia) ? (double) velocities.Linear.X : 0.0;
    context.inertia.VelocityY = this.HasMode(ManipulationModes.TranslateInertia) ? (double) velocities.Linear.Y : 0.0;
    context.inertia.VelocityExpansion = this.HasMode(ManipulationModes.ScaleInertia) ? (double) velocities.Expansion : 0.0;
    context.inertia.VelocityRotation = this.HasMode(ManipulationModes.RotateInertia) ? (double) velocities.Angular : 0.0;
    if (context.inertia.VelocityX == 0.0 && context.inertia.VelocityY == 0.0 && context.inertia.VelocityExpansion == 0.0 && context.inertia.VelocityRotation == 0.0)
    {
      this.Complete();
    }
    else
    {
      context.inertia.TranslationBehavior = new InertiaTranslationBehavior(context.inertia.VelocityX, context.inertia.VelocityY);
      context.inertia.ExpansionBehavior = new InertiaExpansionBehavior(context.inertia.VelocityExpansion);
      context.inertia.RotationBehavior = new InertiaRotationBehavior(context.inertia.VelocityRotation);
      ManipulationVelocities initialVelocities = new ManipulationVelocities(context.inertia.VelocityX, context.inertia.VelocityY, context.inertia.VelocityRotation, context.inertia.VelocityExpansion);
      ManipulationInertiaStartingEventArgs inertiaStartingEventArgs = new ManipulationInertiaStartingEventArgs(this.GetCumulativeDelta(), new ManipulationDelta(), this.lastDeviceType, initialVelocities, context.inertia.ExpansionBehavior, context.inertia.RotationBehavior, context.inertia.TranslationBehavior);
      this.host.so(ManipulationEvent.c, inertiaStartingEventArgs);
      context.inertia.TranslationBehavior = inertiaStartingEventArgs.TranslationBehavior;
      context.inertia.ExpansionBehavior = inertiaStartingEventArgs.ExpansionBehavior;
      context.inertia.RotationBehavior = inertiaStartingEventArgs.RotationBehavior;
      if (context.inertia.TranslationBehavior._j <= 0.0 && context.inertia.TranslationBehavior._k <= 0.0)
        context.inertia.TranslationBehavior._i = 0.0096;
      if (context.inertia.ExpansionBehavior._e <= 0.0)
        context.inertia.ExpansionBehavior._e = 0.002;
      if (context.inertia.RotationBehavior._e <= 0.0)
        context.inertia.RotationBehavior._e = 0.003;
      // Both stamps start equal, so the first tick measures the time since inertia began.
      long ticks = DateTime.UtcNow.Ticks;
      context.inertia.StartTicks = ticks;
      context.inertia.LastTicks = ticks;
      this.state = ManipulationState.d;
      this.inertiaTimer = new Timer();
      this.inertiaTimer.Interval = 1;
      this.inertiaTimer.Start();
      // A Windows Forms timer ticks on the UI message loop, so attaching the handler right after
      // Start still catches the first tick.
      this.inertiaTimer.Tick += new EventHandler(context.OnTick);
    }
  }

  /// <summary>
  /// Runs one inertia frame. Each velocity decays by its deceleration over the elapsed DateTime
  /// ticks. Movement is the average of the old and new velocity times the elapsed milliseconds
  /// (ticks / 10000). Whole units of translation are paid out from RemainingX/Y and fractions are
  /// carried, so RemainingX 2.7 emits 2 and keeps 0.7, while -1.4 emits -1 and keeps -0.4.
  /// </summary>
  private void ProcessInertiaTick(ManipulationProcessor.InertiaState inertia)
  {
    DateTime utcNow = DateTime.UtcNow;
    long ticks = utcNow.Ticks;
    long elapsed = ticks - inertia.LastTicks;
    double previousVelocityX = inertia.VelocityX;
    double previousVelocityY = inertia.VelocityY;
    double previousVelocityExpansion = inertia.VelocityExpansion;
    double previousVelocityRotation = inertia.VelocityRotation;
    inertia.VelocityX = this.Decelerate(elapsed, inertia.TranslationBehavior._j, inertia.VelocityX);
    inertia.VelocityY = this.Decelerate(elapsed, inertia.TranslationBehavior._k, inertia.VelocityY);
    inertia.VelocityExpansion = this.Decelerate(elapsed, inertia.ExpansionBehavior._e, inertia.VelocityExpansion);
    inertia.VelocityRotation = this.Decelerate(elapsed, inertia.RotationBehavior._e, inertia.VelocityRotation);
    double averageVelocityX = (previousVelocityX + inertia.VelocityX) / 2.0;
    double averageVelocityY = (previousVelocityY + inertia.VelocityY) / 2.0;
    double averageVelocityExpansion = (previousVelocityExpansion + inertia.VelocityExpansion) / 2.0;
    double averageVelocityRotation = (previousVelocityRotation + inertia.VelocityRotation) / 2.0;
    inertia.LastTicks = ticks;
    // Once every averaged velocity is effectively zero, the leftover remainder is rounded and sent
    // in one last delta, or the gesture completes immediately if nothing remains.
    bool stopped = false;
    if (ManipulationProcessor.IsNearZero(averageVelocityX) && ManipulationProcessor.IsNearZero(averageVelocityY) && ManipulationProcessor.IsNearZero(averageVelocityExpansion) && ManipulationProcessor.IsNearZero(averageVelocityRotation))
      stopped = true;
    double translationX = (double) elapsed * averageVelocityX / 10000.0;
    double translationY = (double) elapsed * averageVelocityY / 10000.0;
    double expansion = (double) elapsed * averageVelocityExpansion / 10000.0;
    double rotation = (double) elapsed * averageVelocityRotation / 10000.0;
    double scale = 1.0;
    // Scale is (radius + 2 × expansion) / radius, so radius 60 with expansion 3 gives 66/60 = 1.1.
    // If a shrink would take that sum below zero, expansion is clamped so the sum is 2: radius 10
    // with expansion -8 becomes -4, giving 2/10 = 0.2.
    if (this.currentRadius > 0.0)
    {
      if (this.currentRadius + expansion * 2.0 < 0.0)
        expansion = -this.currentRadius / 2.0 + 1.0;
      if (this.currentRadius != 0.0)
        scale = (this.currentRadius + expansion * 2.0) / this.currentRadius;
    }
    this.cumulativeExpansion += expansion;
    this.cumulativeRotation += rotation;
    this.cumulativeTranslationX += translationX;
    this.cumulativeTranslationY += translationY;
    this.cumulativeScale *= scale;
    this.currentRadius += expansion;
    this.lastOrigin = new PointF((float) ((double) this.lastOrigin.X + translationX), (float) ((double) this.lastOrigin.Y + translationY));
    inertia.RemainingX += translationX;
    inertia.RemainingY += translationY;
    if (stopped)
    {
      translationX = Math.Round(inertia.RemainingX);
      translationY = Math.Round(inertia.RemainingY);
      if (ManipulationProcessor.IsNearZero(translationX) && ManipulationProcessor.IsNearZero(translationY))
      {
        this.Complete();
        return;
      }
    }
    else
    {
      if (Math.Abs(inertia.RemainingX) >= 1.0)
      {
        translationX = (double) (int) inertia.RemainingX;
        inertia.RemainingX -= translationX;
      }
      if (Math.Abs(inertia.RemainingY) >= 1.0)
      {
        translationY = (double) (int) inertia.RemainingY;
        inertia.RemainingY -= translationY;
      }
    }
    ManipulationDelta delta = new ManipulationDelta()
    {
      Translation = new Point((int) translationX, (int) translationY),
      Scale = (float) scale,
      Expansion = (float) expansion,
      Rotation = (float) rotation
    };
    ManipulationVelocities velocities = new ManipulationVelocities(inertia.VelocityX, inertia.VelocityY, inertia.VelocityRotation, inertia.VelocityExpansion);
    ManipulationDeltaEventArgs args = new ManipulationDeltaEventArgs(this.GetCumulativeDelta(), delta, true, Point.Round(this.lastOrigin), this.lastDeviceType, velocities);
    this.host.so(ManipulationEvent.b, args);
    if (args.IsComplete)
      this.Complete();
    else if (stopped)
      this.Complete();
  }

  /// <summary>
  /// Moves velocity toward zero by deceleration per millisecond and stops at zero instead of
  /// reversing. For example, 0.5 with deceleration 0.002 over 160000 ticks (16 ms) becomes 0.468.
  /// </summary>
  private double Decelerate(long elapsedTicks, double deceleration, double velocity)
  {
    if (ManipulationProcessor.IsNearZero(velocity))
      return 0.0;
    double num = velocity >= 0.0 ? velocity - deceleration * (double) elapsedTicks / 10000.0 : velocity + deceleration * (double) elapsedTicks / 10000.0;
    if (num < 0.0 && velocity > 0.0 || num > 0.0 && velocity < 0.0)
      num = 0.0;
    return num;
  }

  /// <summary>
  /// Snapshot of the running totals, with translation truncated to whole units.
  /// </summary>
  private ManipulationDelta GetCumulativeDelta() => new ManipulationDelta()
  {
    Expansion = (float) this.cumulativeExpansion,
    Rotation = (float) this.cumulativeRotation,
    Scale = (float) this.cumulativeScale,
    Translation = new Point((int) this.cumulativeTranslationX, (int) this.cumulativeTranslationY)
  };

  /// <summary>
  /// Treats magnitudes up to the double machine epsilon (about 2.2e-16) as zero.
  /// </summary>
  private static bool IsNearZero(double value) => Math.Abs(value) <= 2.220446049250313E-16;

  /// <summary>
  /// Carries the processor and its inertia state into the timer's Tick handler.
  /// </summary>
  private sealed class InertiaTickContext
  {
    public ManipulationProcessor processor;
    public ManipulationProcessor.InertiaState inertia;

    internal void OnTick(object sender, EventArgs e) => this.processor.ProcessInertiaTick(this.inertia);
  }

  /// <summary>
  /// Per-gesture inertia data: velocities per millisecond, the behaviors that supply decelerations,
  /// DateTime tick stamps, and translation not yet emitted because it is below one unit.
  /// </summary>
  private class InertiaState
  {
    public double VelocityX;
    public double VelocityY;
    public double VelocityExpansion;
    public double VelocityRotation;
    public InertiaTranslationBehavior TranslationBehavior;
    public InertiaExpansionBehavior ExpansionBehavior;
    public InertiaRotationBehavior RotationBehavior;
    public long StartTicks;
    public long LastTicks;
    public double RemainingX;
    public double RemainingY;
  }
}
