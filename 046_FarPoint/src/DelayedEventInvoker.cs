using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using FarPoint.Win;

/// <summary>
/// Runs a delegate at most once per burst of events: the first event runs it at once when the timer
/// is idle, later ones run after no new event has arrived for Delay.
/// </summary>
sealed class DelayedEventInvoker : IDisposable
{
    /// <summary>
    /// Virtual-key code of the primary mouse button, which is 2 instead of 1 when the buttons are
    /// swapped.
    /// </summary>
    int systemMouseFlag;
    EventArgs lastEventArgs;
    object lastSender;
    DateTime lastDateTime;
    Timer timer;
    bool resetStartTime;
    TimeSpan delay;
    Delegate processEventDelegate;

    public DelayedEventInvoker(Delegate processEventDelegate)
        : this(processEventDelegate, 350, false)
    {
    }

    public DelayedEventInvoker(Delegate processEventDelegate, int delayMilliseconds)
        : this(processEventDelegate, delayMilliseconds, false)
    {
    }

    public DelayedEventInvoker(Delegate processEventDelegate, int delayMilliseconds, bool resetStartTime)
    {
        if (processEventDelegate == null)
            throw new ArgumentNullException("processEventDelegate");
        ParameterInfo[] parms = processEventDelegate.Method.GetParameters();
        // The delegate must look like an event handler, taking a sender and an EventArgs-derived
        // argument, because Invoke passes exactly these two.
        if (parms == null || parms.Length != 2 || !typeof(EventArgs).IsAssignableFrom(parms[1].ParameterType))
            throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidDelegateSignature"), "processEventDelegate");
        if (delayMilliseconds < 0)
            throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.NegativeValue"), "delayMilliseconds");

        this.processEventDelegate = processEventDelegate;
        this.delay = TimeSpan.FromMilliseconds(delayMilliseconds);
        this.resetStartTime = resetStartTime;

        if (SystemInformation.MouseButtonsSwapped)
        {
            this.systemMouseFlag = 2;
        }
        else
        {
            this.systemMouseFlag = 1;
        }

        this.timer = new Timer();
        // Polls every 20 ms, so the actual wait can exceed Delay by up to one tick.
        this.timer.Interval = 20;
        this.timer.Tick += new EventHandler(OnTick);
        this.timer.Enabled = false;
    }

    public void HandleEvent(object sender, EventArgs e)
    {
        // Keep track of the most recently event args and sender
        this.lastEventArgs = e;
        this.lastSender = sender;
        this.lastDateTime = DateTime.Now;

        // The timer is never started here; callers set IsRunning to switch from immediate calls to
        // delayed ones.
        if (!this.IsRunning)
        {
            // Don't wait for the timer, so invoke the delegate
            Invoke();
        }
        else
        {
            // Timer is still running

            // Should this events time count against the amount of time the user
            // has to edit the cell after a mouse click.
            if (!this.resetStartTime && NativeMethods2.GetKeyState(this.systemMouseFlag) != 0)
            {
                // Shortcut the delay by setting the dateTime to a earlier time in case
                // this is one of the events causing the delay.
                this.lastDateTime = DateTime.Now - this.delay - TimeSpan.FromMilliseconds(100);
            }
        }
    }

    /// <summary>
    /// Gets or sets the delay between the last time HandleEvent is called
    /// and when Invoke is called.
    /// </summary>
    public TimeSpan Delay
    {
        get { return this.delay; }
        set { this.delay = value; }
    }

    /// <summary>
    /// Gets or sets whether the timer is active.
    /// </summary>
    [DefaultValue(false)]
    public bool IsRunning
    {
        get { return this.timer.Enabled; }
        set { this.timer.Enabled = value; }
    }

    /// <summary>
    /// Gets or sets whether the delay after the last event occurs should be counted against
    /// the time between the last mouse down event and when the editor is shown.
    /// </summary>
    public bool IgnoreMouseDown
    {
        get { return this.resetStartTime; }
        set { this.resetStartTime = value; }
    }


    private void OnTick(object sender, EventArgs e)
    {
        // Must have last event arg set
        if (this.lastEventArgs == null)
        {
            return;
        }

        // Enough time must have elapsed since the last event
        TimeSpan timejustPassed = DateTime.Now - this.lastDateTime;
        if (timejustPassed < this.delay)
        {
            // not time yet, so wait...
            return;
        }

        Invoke();
    }

    private void Invoke()
    {
        try
        {
            object[] args = new object[] { this.lastSender, this.lastEventArgs };

            // clear args
            this.lastSender = this.lastEventArgs = null;

            this.processEventDelegate.DynamicInvoke(args);
        }
        catch
        {
            // A failing handler disposes the invoker, stopping the timer for good before the
            // exception propagates.
            Dispose();
            throw;
        }
        finally
        {
            // clear args
            this.lastSender = this.lastEventArgs = null;
        }
    }

    private void Dispose(bool dispose)
    {
        if (dispose)
        {
            if (this.timer != null)
            {
                this.timer.Enabled = false;
                this.timer.Dispose();
                this.timer = null;
            }
            if (this.processEventDelegate != null)
            {
                this.processEventDelegate = null;
            }
        }
    }

    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    ~DelayedEventInvoker()
    {
        this.Dispose(false);
    }
}
