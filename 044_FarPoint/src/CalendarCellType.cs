using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
/// <summary>
/// Specifies the type of cell in a sheet cell range.
/// </summary>
internal class CalendarCellType : FarPoint.Win.Spread.CellType.EditBaseCellType
{
	/// <summary>
	/// Screen position passed on to each pop-up this cell type opens.
	/// </summary>
	private int left;
	private int top;
	private object editorValue;
	/// <summary>
	/// True while the pop-up is being set up, so a CloseUp raised during setup sends no change
	/// notification.
	/// </summary>
	private bool isStarting;
	public delegate void CellValueChangedHandler(object sender, System.ComponentModel.Design.ComponentChangedEventArgs e);
	private CellValueChangedHandler editorValueChanged;
	public event CellValueChangedHandler EditorValueChanged
	{
		add
		{
			editorValueChanged += value;
		}
		remove
		{
			editorValueChanged -= value;
		}
	}
	/// <summary>
	/// Initializes a new instance of the <see cref="CalendarCellType"/> class.
	/// </summary>
	public CalendarCellType(int x, int y)
	{
		left = x;
		top = y;
	}
	public void SetPosition(int x, int y)
	{
		left = x;
		top = y;
	}
	/// <summary>
	/// Draws a cell on a sheet.
	/// </summary>
	/// <param name="g">The graphics drawing surface.</param>
	/// <param name="r">The rectangle bounding the cell.</param>
	/// <param name="appearance">The appearance used to paint the cell.</param>
	/// <param name="value">The cell's value</param>
	/// <param name="isSelected">True if this cell is selected.</param>
	/// <param name="isLocked">True if this cell is locked.</param>
	/// <param name="zoomFactor">The zoom factor used to paint the cell.</param>
	public override void PaintCell(System.Drawing.Graphics g, System.Drawing.Rectangle r, FarPoint.Win.Spread.Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
	{
		// A cell with no value draws an unpressed button.
		if (value == null)
		{
			System.Windows.Forms.ControlPaint.DrawComboButton(g, new System.Drawing.Rectangle(r.Left, r.Top, r.Width, r.Height), System.Windows.Forms.ButtonState.Normal);
			return;
		}
		System.Windows.Forms.ButtonState buttonState = System.Windows.Forms.ButtonState.Normal;
		// A date or a true value draws the button raised and any other value draws it pushed; any
		// other value that cannot convert to a Boolean throws.
		if (value is System.DateTime || System.Convert.ToBoolean(value))
		{
			buttonState = System.Windows.Forms.ButtonState.Normal;
		}
		else
		{
			buttonState = System.Windows.Forms.ButtonState.Pushed;
		}
		System.Windows.Forms.ControlPaint.DrawComboButton(g, new System.Drawing.Rectangle(r.Left, r.Top, r.Width, r.Height), buttonState);
	}
	private void OnCloseUp(object sender, System.EventArgs e)
	{
		if (!isStarting)
		{
			// The selected date travels as the new value of the change arguments; the member and
			// old value are left null.
			System.ComponentModel.Design.ComponentChangedEventArgs args = new System.ComponentModel.Design.ComponentChangedEventArgs(this, null, null, ((CalendarSubEditor)sender).GetSelectedDate());
			if (editorValueChanged != null)
			{
				editorValueChanged(this, args);
			}
		}
	}
	/// <summary>
	/// Starts editing a cell.
	/// </summary>
	/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
	/// <param name="shift"> Indicates whether the shift key is pressed. </param>
	/// <param name="ctrl"> Indicates whether the ctrl key is pressed. </param>
	public override void StartEditing(System.EventArgs e, bool shift, bool ctrl)
	{
		// A new pop-up is created on every edit and shows the last value passed to SetEditorValue.
		CalendarSubEditor editor = new CalendarSubEditor(left, top);
		isStarting = true;
		// Selection handling stays off until SetValue has run, so setting the date cannot close
		// the pop-up before it is shown.
		editor.SetIgnoreSelection(true);
		editor.CloseUp += new System.EventHandler(OnCloseUp);
		editor.SetValue(editorValue);
		SubEditor = editor;
		isStarting = false;
		editor.SetIgnoreSelection(false);
		if ((object)this is System.Windows.Forms.IWin32Window)
		{
			// ShowDialog blocks until the pop-up closes, so the handler is removed only after the
			// date has been reported.
			editor.ShowDialog();
		}
		else
		{
			editor.ShowDialog();
		}
		editor.CloseUp -= new System.EventHandler(OnCloseUp);
	}
	/// <summary>
	/// Sets editor's value.
	/// </summary>
	/// <param name="value">A <see cref="T:System.Object"></see> that is the value of the editor.</param>
	public override void SetEditorValue(object value)
	{
		editorValue = value;
	}
	/// <summary>
	/// Stops editing a cell.
	/// </summary>
	public override bool StopEditing()
	{
		// Always returns false.
		return false;
	}
}
