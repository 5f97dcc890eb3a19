/*
 * Wraps the analog clock control as a drop-down time sub-editor with the same ValueChanged and
 * CloseUp contract. SetValue seeds the shown time with notifications suppressed, and OnTimeChanged
 * tracks user changes in localCalendarTime. GetValue returns that time of day clamped to the
 * TimeMin–TimeMax range.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.CalcEngine;
using FarPoint.Win.Spread.Model;
using FarPoint.PluginCalendar.WinForms;

[Serializable]
internal class ClockSubEditor : FpClock, ISubEditor
{
    public event EventHandler ValueChanged
    {
        add { evtValueChanged += value; }
        remove { evtValueChanged -= value; }
    }
    public event EventHandler CloseUp
    {
        add { evtCloseUp += value; }
        remove { evtCloseUp -= value; }
    }

    private EventHandler evtValueChanged;
    private EventHandler evtCloseUp;
    private System.Globalization.DateTimeFormatInfo dfi;

    /// <summary>
    /// Bounds applied only when GetValue reads the value. The clock itself is not limited by them.
    /// </summary>
    private TimeSpan TimeMax;
    private TimeSpan TimeMin;

    private DateTime DefaultCurrentTime;

    /// <summary>
    /// Updated through OnTimeChanged and SetValue, and GetValue reads the time of day from here rather than
    /// from CurrentTime.
    /// </summary>
    private DateTime localCalendarTime = DateTime.Now;
    /// <summary>
    /// Set for the whole of SetValue so that moving the hands there raises no ValueChanged. It is
    /// cleared to false afterwards.
    /// </summary>
    private bool isfiring;

    /// <summary>
    /// The clock is analog with movable hour and minute hands, shows AM/PM, and has AutoStart
    /// turned off.
    /// </summary>
    public ClockSubEditor(System.Globalization.DateTimeFormatInfo dfi, DateTime time, TimeSpan TimeMax, TimeSpan TimeMin)
    {
        this.dfi = dfi;
        this.TimeMin = TimeMin;
        this.TimeMax = TimeMax;
        this.ClockStyle = ClockStyle.Analog;
        this.AllowMoveHands = AllowMoveHands.MinuteAndHour;
        this.AutoStart = false;
        this.ShowAMPM = true;
        this.DefaultCurrentTime = time;
    }
    /// <summary>
    /// Any double-click on the clock commits and asks to close. No hit test is made, unlike the
    /// calendar.
    /// </summary>
    protected override void OnDoubleClick(EventArgs e)
    {
        base.OnDoubleClick(e);


        if (evtValueChanged != null)
        {
            evtValueChanged(this, EventArgs.Empty);
        }
        if (evtCloseUp != null)
        {
            evtCloseUp(this, EventArgs.Empty);
        }
        
    }

   

    /// <summary>
    /// The base runs first. Escape returns right after closing, and Enter notifies before closing.
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e)
    {
        base.OnKeyDown(e);
        if (e.KeyCode == Keys.Escape)
        {
            if (evtCloseUp != null)
            {
                evtCloseUp(this, EventArgs.Empty);
                return;
            }
        }
        else if (e.KeyCode == Keys.Return)
        {
            if (evtValueChanged != null)
            {
                evtValueChanged(this, EventArgs.Empty);
            }
            if (evtCloseUp != null)
            {
                evtCloseUp(this, EventArgs.Empty);
            }
        }

        

    }

    /// <summary>
    /// Stores e.Time before notifying, so a ValueChanged handler reading GetValue sees the new
    /// time.
    /// </summary>
    protected override void OnTimeChanged(TimeChangedEventArgs e)
    {
        if (isfiring)
            return;

        base.OnTimeChanged(e);
        this.localCalendarTime = e.Time;
        if (this.evtValueChanged != null)
            this.evtValueChanged(this, EventArgs.Empty);
    }

  

    #region ISubEditor メンバ

    public System.Drawing.Point GetLocation(System.Drawing.Rectangle availableEditRect)
    {
        return Point.Empty;
    }

    public Control GetSubEditorControl()
    {
        return this;
    }

    /// <summary>
    /// Clamps the time of day. With TimeMin 09:00 and TimeMax 17:00, a time of 18:30 returns 17:00
    /// and a time of 08:15 returns 09:00.
    /// </summary>
    public object GetValue()
    {
        TimeSpan ts = localCalendarTime.TimeOfDay;

        if (ts >= this.TimeMin && ts <= this.TimeMax)
        {
            return ts;
        }
        else if(ts<this.TimeMin)
        {
            return this.TimeMin;
        }

        return this.TimeMax;
    }

    public void SetValue(object value)
    {
        this.isfiring = true;

        DateTime current;

        if (value is DateTime)
        {
            current = (DateTime)value;
        }
        else if (value != null && value.ToString().Length != 0)
        {
            // Any parse failure is turned into an ArgumentException and caught by the outer
            // handler, so bad text falls back to DateTime.Now.
            try
            {
                try
                {
                    current = DateTime.Parse(value.ToString(), System.Globalization.CultureInfo.CurrentCulture);
                }
                catch
                {
                    throw new ArgumentException();
                }
            }
            catch (ArgumentException)
            {
                current = DateTime.Now;
            }
        }
        else
        {
            current = this.DefaultCurrentTime;
        }
        this.CurrentTime = current;
        this.localCalendarTime = current;

        // "hh" is the 12-hour clock, so 15:05:00 is shown as 03:05:00.
        this.Text = current.ToString("hh:mm:ss", this.dfi);
        this.isfiring = false;
    }
    #endregion
    #region ISubEditor メンバ


    /// <summary>
    /// Fixed 206×260 size, not adjusted for scaling or touch mode.
    /// </summary>
    public Size GetPreferredSize()
    {            
        return new Size(206, 260);
    }

    #endregion
}
