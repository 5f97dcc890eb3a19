/*
 * Drop-down analog-digital clock for picking a cell's time. SetValue loads a value without
 * reporting it, since suppressTimeChanged is held high during the load. Moving the hands goes
 * through OnTimeChanged, which stores the time and raises ValueChanged. Double-click and Enter
 * raise ValueChanged then CloseUp, while Escape raises only CloseUp. GetValue hands back the time
 * of day as a TimeSpan clamped to the constructor's minTime and maxTime.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;
using FarPoint.PluginCalendar.WinForms;

/// <summary>
/// Drop-down clock used to pick a time while editing a cell.
/// </summary>
[Serializable]
internal class ClockEditor : FpClock, ISubEditor
{
    private DateTimeFormatInfo dateTimeFormat;
    private TimeSpan maxTime;
    private TimeSpan minTime;
    private DateTime defaultTime;
    private bool suppressTimeChanged;
    /// <summary>
    /// Starts at construction time, so GetValue returns a time even before SetValue is called.
    /// </summary>
    private DateTime currentValue = DateTime.Now;

    public event EventHandler ValueChanged;

    public event EventHandler CloseUp;

    public ClockEditor(DateTimeFormatInfo format, DateTime defaultTime, TimeSpan maxTime, TimeSpan minTime)
    {
        dateTimeFormat = format;
        this.minTime = minTime;
        this.maxTime = maxTime;
        ClockStyle = ClockStyle.AnalogDigital;
        AllowMoveHands = AllowMoveHands.All;
        AutoStart = false;
        ShowAMPM = true;
        this.defaultTime = defaultTime;
    }

    protected override void OnDoubleClick(EventArgs e)
    {
        base.OnDoubleClick(e);
        if (ValueChanged != null)
        {
            ValueChanged(this, EventArgs.Empty);
        }
        if (CloseUp != null)
        {
            CloseUp(this, EventArgs.Empty);
        }
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        base.OnKeyDown(e);
        if (e.KeyCode == Keys.Escape)
        {
            if (CloseUp != null)
            {
                CloseUp(this, EventArgs.Empty);
            }
        }
        else if (e.KeyCode == Keys.Enter)
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, EventArgs.Empty);
            }
            if (CloseUp != null)
            {
                CloseUp(this, EventArgs.Empty);
            }
        }
    }

    protected override void OnTimeChanged(TimeChangedEventArgs e)
    {
        if (suppressTimeChanged)
        {
            return;
        }
        base.OnTimeChanged(e);
        currentValue = e.Time;
        if (ValueChanged != null)
        {
            ValueChanged(this, EventArgs.Empty);
        }
    }

    public Point GetLocation(Rectangle rect)
    {
        return Point.Empty;
    }

    public Control GetSubEditorControl()
    {
        return this;
    }

    public object GetValue()
    {
        TimeSpan time = currentValue.TimeOfDay;
        // The result is a TimeSpan, not a DateTime: with min 08:00 and max 17:00, a chosen 18:30
        // returns 17:00 and 06:00 returns 08:00.
        if (time >= minTime && time <= maxTime)
        {
            return time;
        }
        if (time < minTime)
        {
            return minTime;
        }
        return maxTime;
    }

    public void SetValue(object value)
    {
        // Held true for the whole load, so setting CurrentTime below does not raise ValueChanged.
        suppressTimeChanged = true;
        DateTime time;
        if (value is DateTime)
        {
            time = (DateTime)value;
        }
        else if (value != null && value.ToString().Length != 0)
        {
            try
            {
                // Any parse exception is caught, and the clock falls back to the current time.
                time = DateTime.Parse(value.ToString(), CultureInfo.CurrentCulture);
            }
            catch
            {
                time = DateTime.Now;
            }
        }
        else
        {
            time = defaultTime;
        }
        CurrentTime = time;
        currentValue = time;
        // "hh" is 12-hour with no AM/PM marker, so 14:05:09 shows as "02:05:09".
        Text = time.ToString("hh:mm:ss", dateTimeFormat);
        suppressTimeChanged = false;
    }

    public Size GetPreferredSize()
    {
        // Fixed size, unaffected by control scaling.
        return new Size(206, 260);
    }
}
