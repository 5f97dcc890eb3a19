/*
 * A borderless form opens at a fixed screen position, with a calendar control filling it, and acts
 * as the pop-up editor for a calendar cell. Picking a day, pressing Escape or Return, or the form
 * losing activation each store a date in selectedDate, raise CloseUp and close the form. The date
 * is stored before CloseUp is raised, so a handler that calls GetSelectedDate sees the new date.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Numerics;
internal class CalendarSubEditor : Form, FarPoint.Win.Spread.CellType.ISubEditor
{
	private FarPoint.PluginCalendar.WinForms.VelnoRex calendar;
	private int left;
	private int top;
	/// <summary>
	/// While this is true, day selections are ignored, so the form neither records a date nor
	/// closes; the cell type sets it around its SetValue call.
	/// </summary>
	private bool ignoreSelection;
	private DateTime selectedDate;
	public event EventHandler CloseUp;
	public event EventHandler ValueChanged;
	public CalendarSubEditor(int x, int y)
	{
		// Until a date is chosen, GetSelectedDate returns the time the form was created.
		selectedDate = System.DateTime.Now; SuspendLayout();
		FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
		KeyPreview = true;
		StartPosition = System.Windows.Forms.FormStartPosition.Manual;
		MaximizeBox = false;
		MinimizeBox = false;
		ControlBox = false;
		left = x;
		top = y;
		Location = new System.Drawing.Point(x, y);
		Size = new System.Drawing.Size(200, 150);
		AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
		AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
		calendar = new FarPoint.PluginCalendar.WinForms.VelnoRex();
		calendar.Location = new System.Drawing.Point(0, 0);
		calendar.Dock = System.Windows.Forms.DockStyle.Fill;
		calendar.CurrentDate = System.DateTime.Now;
		Controls.Add(calendar);
		calendar.DaySelected += new FarPoint.PluginCalendar.WinForms.DaySelectedEventHandler(OnDaySelected);
		ResumeLayout(false);
		PerformLayout();
	}
	public DateTime GetSelectedDate()
	{
		return selectedDate;
	}
	private void OnDaySelected(object sender, FarPoint.PluginCalendar.WinForms.DaySelectedEventArgs e)
	{
		if (!ignoreSelection)
		{
			selectedDate = System.Convert.ToDateTime(e.SelectedDate);
			if (CloseUp != null)
			{
				CloseUp(this, System.EventArgs.Empty);
			}
			Close();
		}
	}
	public void SetIgnoreSelection(bool ignore)
	{
		ignoreSelection = ignore;
	}
	/// <summary>
	/// The rectangle is ignored and the position comes from the constructor.
	/// </summary>
	public System.Drawing.Point GetLocation(System.Drawing.Rectangle rect)
	{
		return new System.Drawing.Point(left, top);
	}
	public System.Drawing.Size GetPreferredSize()
	{
		return new System.Drawing.Size(200, 150);
	}
	public System.Windows.Forms.Control GetSubEditorControl()
	{
		return this;
	}
	public object GetValue()
	{
		return calendar.CurrentDate;
	}
	public void SetValue(object value)
	{
		// Convert.ToDateTime turns null into DateTime.MinValue, and a value it cannot convert
		// throws.
		calendar.CurrentDate = System.Convert.ToDateTime(value);
	}
	protected override void OnKeyDown(KeyEventArgs e)
	{
		if (e.KeyCode == Keys.Escape)
		{
			// Escape keeps the calendar's current date just as Return does, rather than discarding
			// it.
			selectedDate = System.Convert.ToDateTime(calendar.CurrentDate);
			if (CloseUp != null)
			{
				CloseUp(this, System.EventArgs.Empty);
			}
			Close();
		}
		else if (e.KeyCode == Keys.Return)
		{
			selectedDate = System.Convert.ToDateTime(calendar.CurrentDate);
			if (CloseUp != null)
			{
				CloseUp(this, System.EventArgs.Empty);
			}
			Close();
		}
	}
	protected override void OnDeactivate(System.EventArgs e)
	{
		// Losing activation, such as when another window is clicked, also commits the calendar's
		// current date.
		selectedDate = System.Convert.ToDateTime(calendar.CurrentDate);
		if (CloseUp != null)
		{
			CloseUp(this, System.EventArgs.Empty);
		}
		Close();
	}
}
