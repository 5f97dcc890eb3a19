/*
 * Cell type that draws a combo-style button and, when editing starts, opens a CalendarDropDown as
 * a modal dialog. When the drop-down raises CloseUp, the date chosen there is passed on through
 * ComponentChanged. The value stored by SetEditorValue preloads the calendar, and StopEditing
 * always returns false.
 */
using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;

internal class DateDropDownCellType : EditBaseCellType
{
    #region Fields

    /// <summary>
    /// Screen coordinates handed to each new CalendarDropDown as its position.
    /// </summary>
    private int x;
    private int y;
    private object editorValue;
    private bool suppressCloseUp;
    private ComponentChangedHandler componentChanged;

    #endregion

    #region Events

    public event ComponentChangedHandler ComponentChanged
    {
        add
        {
            this.componentChanged += value;
        }
        remove
        {
            this.componentChanged -= value;
        }
    }

    #endregion

    #region Constructors

    public DateDropDownCellType(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    #endregion

    #region Methods

    public void SetDropDownSize(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    public override void PaintCell(Graphics g, Rectangle r, FarPoint.Win.Spread.Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
    {
        // A null value draws the button in its normal state; otherwise a value that converts to
        // false draws it pushed.
        if (value == null)
        {
            ControlPaint.DrawComboButton(g, new Rectangle(r.Left, r.Top, r.Width, r.Height), ButtonState.Normal);
            return;
        }
        ButtonState state = ButtonState.Normal;
        if (Convert.ToBoolean(value))
        {
            state = ButtonState.Normal;
        }
        else
        {
            state = ButtonState.Pushed;
        }
        ControlPaint.DrawComboButton(g, new Rectangle(r.Left, r.Top, r.Width, r.Height), state);
    }

    private void OnCalendarCloseUp(object sender, EventArgs e)
    {
        if (!this.suppressCloseUp)
        {
            // The date is read from the drop-down that raised the event, so sender must be a
            // CalendarDropDown.
            ComponentChangedEventArgs args = new ComponentChangedEventArgs(this, null, null, ((CalendarDropDown)sender).GetSelectedDate());
            if (this.componentChanged != null)
            {
                this.componentChanged(this, args);
            }
        }
    }

    public override void StartEditing(EventArgs e, bool selectAll, bool autoClipboard)
    {
        CalendarDropDown dropDown = new CalendarDropDown(this.x, this.y);
        // Both guards are raised while the value is preloaded and the drop-down is set as
        // SubEditor. They are cleared before the dialog opens, so only selections the user makes
        // close it and report a date.
        this.suppressCloseUp = true;
        dropDown.SetIgnoreSelection(true);
        dropDown.CloseUp += OnCalendarCloseUp;
        dropDown.SetValue(this.editorValue);
        SubEditor = dropDown;
        this.suppressCloseUp = false;
        dropDown.SetIgnoreSelection(false);
        // ShowDialog blocks until the drop-down closes, after which the handler is detached.
        dropDown.ShowDialog();
        dropDown.CloseUp -= OnCalendarCloseUp;
    }

    public override void SetEditorValue(object value)
    {
        this.editorValue = value;
    }

    public override bool StopEditing()
    {
        return false;
    }

    #endregion

    public delegate void ComponentChangedHandler(object sender, ComponentChangedEventArgs e);
}
