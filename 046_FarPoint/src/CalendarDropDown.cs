/*
 * Shows a borderless calendar form at a fixed screen position and reports one chosen date. Picking
 * a day, pressing Escape or Enter, or the form losing focus all lead into CloseWithDate.
 * CloseWithDate stores the date, raises CloseUp and closes the form, and _closedUp keeps a close
 * already under way from running that path again. A caller can set the lock through
 * SetIgnoreSelection while it preloads a value, so that day selection does not close the form, and
 * then reads the result with GetSelectedDate from a CloseUp handler.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;

#region Class: CalendarDropDown

internal class CalendarDropDown : System.Windows.Forms.Form, ISubEditor
{

    #region Fields

    /// <summary>
    /// Backing delegate for CloseUp; it is null while no handler is attached, which CloseWithDate
    /// checks before invoking.
    /// </summary>
    EventHandler edtWebCalendar;

    /// <summary>
    /// Backing delegate for ValueChanged, maintained by the same compare-and-swap accessors as
    /// CloseUp.
    /// </summary>
    System.EventHandler m_ValueChanged;

    private FarPoint.PluginCalendar.WinForms.VelnoRex fpCal;

    /// <summary>
    /// Screen position from the constructor, used as the form's Location and returned unchanged by
    /// GetLocation.
    /// </summary>
    private int x;

    private int y;

    /// <summary>
    /// While true, DaySelected from the calendar is ignored instead of closing the form; keys and
    /// deactivation are not affected.
    /// </summary>
    private bool _selChangeEventLock = false; 

    /// <summary>
    /// Set as soon as CloseWithDate starts, so OnDeactivate does nothing once the form is already
    /// closing.
    /// </summary>
    private bool _closedUp = false;

    /// <summary>
    /// Date handed out by GetSelectedDate; until a close it holds the time of construction, not the
    /// calendar's date.
    /// </summary>
    private System.DateTime _value = DateTime.Now;

    #endregion Fields

    #region Methods
    #region Public

    public CalendarDropDown(int x, int y)
    {
        // Layout is suspended while the form and calendar are configured and resumed at the end,
        // so layout runs once.
        this.SuspendLayout();
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
        // KeyPreview lets the form see Escape and Enter in OnKeyDown even while the calendar
        // control has focus.
        this.KeyPreview = true;
        // A manual start position is needed for the Location set below to be used rather than a
        // system-chosen position.
        this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.ControlBox = false;

        this.x = x;
        this.y = y;

        this.Location = new System.Drawing.Point(x, y);
        // Matches the 200 by 150 size returned by GetPreferredSize.
        this.Size = new System.Drawing.Size(200, 150);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);

        this.fpCal = new FarPoint.PluginCalendar.WinForms.VelnoRex();
        this.fpCal.Location = new System.Drawing.Point(0, 0);
        // The calendar fills the form, so the form's size is the calendar's size.
        this.fpCal.Dock = System.Windows.Forms.DockStyle.Fill;
        this.fpCal.CurrentDate = DateTime.Now;
        this.Controls.Add(this.fpCal);

        this.fpCal.DaySelected += fpCal_DaySelected;

        this.ResumeLayout(false);

        this.PerformLayout();
    }

    public DateTime GetSelectedDate()
    {
        return _value;
    }

    void fpCal_DaySelected(object sender, FarPoint.PluginCalendar.WinForms.DaySelectedEventArgs e)
    {
        if (!this._selChangeEventLock)
        {
            CloseWithDate(e.SelectedDate);
        }
    }

    public void SetIgnoreSelection(bool v)
    {
        _selChangeEventLock = v;
    }

    #endregion
    #region Protected

    /// <summary>
    /// Raises the System.Windows.Forms.Control.KeyDown event.
    /// </summary>
    /// <param name="e">
    /// A System.Windows.Forms.KeyEventArgs that contains the event data. 
    /// </param>
    protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
    {
        // Escape and Enter both accept the calendar's current date; Escape does not restore an
        // earlier value.
        if (e.KeyCode == System.Windows.Forms.Keys.Escape || e.KeyCode == System.Windows.Forms.Keys.Enter)
        {
            CloseWithDate(this.fpCal.CurrentDate);
        }
    }

    protected override void OnDeactivate(EventArgs e)
    {
        // Returns early once CloseWithDate has run, so a close that is already in progress does
        // not raise CloseUp a second time.
        if (_closedUp)
        {
            return;
        }
        CloseWithDate(this.fpCal.CurrentDate);
    }
    #endregion
    #region Private

    /// <summary>
    /// Marks the drop-down closed up, so the deactivation caused by closing reports nothing more,
    /// stores the date, fires CloseUp and closes. The stored date is set before CloseUp fires, so
    /// handlers that read GetSelectedDate see the new date.
    /// </summary>
    private void CloseWithDate(DateTime date)
    {
        _closedUp = true;
        _value = date;

        if (edtWebCalendar != null)
        {
            edtWebCalendar(this, EventArgs.Empty);
        }

        this.Close();
    }
    #endregion


    #region ISubEditor Members

    public event EventHandler CloseUp
    {
        add
        {
            // Lock-free add: read the current delegate list and build a combined list. The
            // combined list is stored only if the field still holds what was read. If another
            // thread changed the field meanwhile, CompareExchange returns the newer list and the
            // loop retries with it.
            EventHandler handler = this.edtWebCalendar;
            EventHandler handler2;
            do
            {
                handler2 = handler;
                EventHandler handler3 = (EventHandler)System.Delegate.Combine(handler2, value);
                handler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.edtWebCalendar, handler3, handler2);
            }
            while ((object)handler != (object)handler2);
        }
        remove
        {
            // Same retry loop using Delegate.Remove; removing a handler that is not attached
            // leaves the list as it was.
            EventHandler handler = this.edtWebCalendar;
            EventHandler handler2;
            do
            {
                handler2 = handler;
                EventHandler handler3 = (EventHandler)System.Delegate.Remove(handler2, value);
                handler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.edtWebCalendar, handler3, handler2);
            }
            while ((object)handler != (object)handler2);
        }
    }

    public event EventHandler ValueChanged
    {
        add
        {
            // Same compare-and-swap pattern as CloseUp, applied to m_ValueChanged.
            EventHandler handler = this.m_ValueChanged;
            EventHandler handler2;
            do
            {
                handler2 = handler;
                EventHandler handler3 = (EventHandler)System.Delegate.Combine(handler2, value);
                handler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.m_ValueChanged, handler3, handler2);
            }
            while ((object)handler != (object)handler2);
        }
        remove
        {
            EventHandler handler = this.m_ValueChanged;
            EventHandler handler2;
            do
            {
                handler2 = handler;
                EventHandler handler3 = (EventHandler)System.Delegate.Remove(handler2, value);
                handler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.m_ValueChanged, handler3, handler2);
            }
            while ((object)handler != (object)handler2);
        }
    }

    public Point GetLocation(Rectangle r)
    {
        // The rectangle is ignored; the drop-down always reports the position it was constructed
        // with.
        return new Point(x, y);
    }

    public Size GetPreferredSize()
    {
        return new System.Drawing.Size(200, 150);
    }

    public Control GetSubEditorControl()
    {
        return this;
    }

    public object GetValue()
    {
        // Reads the calendar directly, so it can differ from GetSelectedDate before the form has
        // closed.
        return this.fpCal.CurrentDate;
    }

    public void SetValue(object value)
    {
        // Convert.ToDateTime turns null into DateTime.MinValue, parses strings with the current
        // culture and throws for values it cannot convert.
        this.fpCal.CurrentDate = System.Convert.ToDateTime(value);
    }

    #endregion
    #endregion

}
#endregion Class: CalendarDropDown
