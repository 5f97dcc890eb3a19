using System;

/// <summary>
/// The timer that drives the frames of a view animation on the UI thread.
/// </summary>
internal sealed class FrameTimer
{
    private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();

    public TimeSpan Interval
    {
        get { return TimeSpan.FromMilliseconds(timer.Interval); }
        set { timer.Interval = Math.Max(1, (int)value.TotalMilliseconds); }
    }

    public event EventHandler Tick
    {
        add { timer.Tick += value; }
        remove { timer.Tick -= value; }
    }

    public void Start()
    {
        timer.Start();
    }

    public void Stop()
    {
        timer.Stop();
        timer.Dispose();
    }
}
