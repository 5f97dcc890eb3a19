using System;
using System.Drawing;
using System.Windows.Forms;
namespace FarPoint.Win.Spread.CellType {
	/// <summary>
	/// Defines an interface that is used to create a custom sub-editor.
	/// </summary>
	public interface ISubEditor
	{
		/// <summary>
		/// Gets the control that hosts the sub-editor.
		/// </summary>
		System.Windows.Forms.Control GetSubEditorControl();
		/// <summary>
		/// Gets a new instance of the preferred size of the sub-editor.
		/// </summary>
		Size GetPreferredSize();
		/// <summary>
		/// Gets the value of the sub-editor.
		/// </summary>
		object GetValue();
		/// <summary>
		/// Sets the sub-editor value.
		/// </summary>
		void SetValue(object val);
		/// <summary>
		/// This event is raised when the sub-editor value has changed
		/// </summary>
		event EventHandler ValueChanged;
		/// <summary>
		/// This event is raised when the sub-editor is closed.
		/// </summary>
		event EventHandler CloseUp;
		/// <summary>
		/// Gets the fixed location relative to the rectangle.
		/// </summary>
		Point GetLocation(Rectangle location);
	}
}

#region FileDialogEditor
[Serializable]
internal class FileDialogEditor :System.Windows.Forms.Control, FarPoint.Win.Spread.CellType.ISubEditor
{
	private event EventHandler valueChanged;
	private event EventHandler closeUp;
    
	public new event EventHandler ValueChanged{
		add { valueChanged += value; }
		remove { valueChanged -= value; }
	}

	public new event EventHandler CloseUp
	{
		add { closeUp += value; }
		remove { closeUp -= value; }
	}
    
	private static System.Windows.Forms.OpenFileDialog openFileDialog1;
	private static FileDialogEditor dialogOwner;
      
	public FileDialogEditor()
	{
		if (openFileDialog1==null) 
		{
			openFileDialog1=new OpenFileDialog();
		}
		// The dialog is static and shared by every instance. The previous instance's handler is
		// removed before adding, so only the newest instance stays subscribed.
		if (dialogOwner != null)
			openFileDialog1.FileOk -= new System.ComponentModel.CancelEventHandler(dialogOwner.HandleFileOk);
		dialogOwner = this;
		openFileDialog1.FileOk += new System.ComponentModel.CancelEventHandler(HandleFileOk);
	}

	public OpenFileDialog FileDialog {
		get {
			return openFileDialog1;
		}
		set { }
	}

	internal virtual void HandleFileOk(object sender, System.ComponentModel.CancelEventArgs e)
	{
		// A value change and a close are reported only for an accepted file. ValueChanged comes
		// before CloseUp, so listeners can read the result before the editor is dismissed.
		if (!e.Cancel) {
			if (valueChanged != null) {
				valueChanged(this, EventArgs.Empty);
			}
			if (closeUp != null) {
				closeUp(this, EventArgs.Empty);
			}
		}
	}

	/// <summary>
	/// Gets the control that hosts the sub-editor.
	/// </summary>
	public System.Windows.Forms.Control GetSubEditorControl() {
		return this;
	}

	/// <summary>
	/// Gets the value of the sub-editor.
	/// </summary>
	public object GetValue() {
		return null;
	}

	/// <summary>
	/// Sets the sub-editor value.
	/// </summary>
	public void SetValue(object val) {
	}
		
	/// <summary>
	/// Gets the location of the sub-editor relative to the rectangle.
	/// </summary>
	public Point GetLocation(Rectangle selectionRectangle) {
		Point point=new Point(0);
		Size size=GetPreferredSize();
		point.Y=selectionRectangle.Y;
		// The editor is anchored at the top-left corner of the cell.
		point.X=selectionRectangle.X;
		return point;     
	}
        
	/// <summary>
	/// Gets a new instance of the default size of the sub-editor.
	/// </summary>
	public Size GetPreferredSize() {
		// The preferred size is the whole working area of the screen that shows this control, not
		// the size of the dialog.
		return System.Windows.Forms.Screen.GetWorkingArea(this).Size;
	}
    
}
#endregion

#region ColorPickerEditor
[Serializable]
internal class ColorPickerEditor :System.Windows.Forms.Control, FarPoint.Win.Spread.CellType.ISubEditor
{
	private event EventHandler valueChanged;
	private event EventHandler closeUp;
    
	public new event EventHandler ValueChanged{
		add { valueChanged += value; }
		remove { valueChanged -= value; }
	}

	public new event EventHandler CloseUp
	{
		add { closeUp += value; }
		remove { closeUp -= value; }
	}
    
	private FarPoint.Win.ColorPicker colorPicker;
      
	public ColorPickerEditor(System.Drawing.Color aColor)
	{
		colorPicker = new FarPoint.Win.ColorPicker(aColor, true);
		colorPicker.ColorChanged += new EventHandler(HandleColorChanged);
	}

	/// <summary>
	/// Passes the right-to-left setting on to the color picker.
	/// </summary>
	/// <param name="e">The event data.</param>
	protected override void OnRightToLeftChanged(EventArgs e)
	{
		base.OnRightToLeftChanged (e);
		colorPicker.RightToLeft = this.RightToLeft;
	}

	/// <summary>
	/// Any colour change both reports the value and closes, so a single pick ends the edit.
	/// </summary>
	internal virtual void HandleColorChanged(object sender, EventArgs e)
	{
		if (valueChanged != null) 
		{
			valueChanged(this, EventArgs.Empty);
		}
		if (closeUp != null) 
		{
			closeUp(this, EventArgs.Empty);
		}
	}

	/// <summary>
	/// Gets the control that hosts the sub-editor.
	/// </summary>
	public System.Windows.Forms.Control GetSubEditorControl() {
		return this;
	}

	/// <summary>
	/// Gets the value of the sub-editor.
	/// </summary>
	public object GetValue() 
	{
		return colorPicker.Color;
	}

	/// <summary>
	/// Sets the sub-editor value.
	/// </summary>
	public void SetValue(object val) {
		// Values that are not a Color are ignored and the current colour stays.
		if(val is System.Drawing.Color)
			colorPicker.Color=(System.Drawing.Color)val;
	}

	public FarPoint.Win.ColorPicker Picker {
		get { return colorPicker;}
		set {}
	}

	public Point GetLocation(System.Drawing.Rectangle selectionRectangle)
	{
		// Opens directly below the cell. For example, a cell at (10, 20) with a height of 18 gives
		// (10, 38).
		return new Point(selectionRectangle.X, selectionRectangle.Y+selectionRectangle.Height);
	}

	public Size GetPreferredSize()
	{
		return new Size(this.colorPicker.Width, this.colorPicker.Height);
	}
}
#endregion

#region FontPickerDialog
[Serializable]
internal class FontPickerDialog : System.Windows.Forms.Form, FarPoint.Win.Spread.CellType.ISubEditor
{
	private event EventHandler valueChanged;
	private event EventHandler closeUp;

	public new event EventHandler ValueChanged
	{
		add { valueChanged += value; }
		remove { valueChanged -= value; }
	}

	public new event EventHandler CloseUp
	{
		add { closeUp += value; }
		remove { closeUp -= value; }
	}
    
	private System.Windows.Forms.Button	buttonOk;
	private System.Windows.Forms.Button	buttonCancel;

	/// <summary>
	/// This field is static, and each constructor replaces it. The picker of the most recently
	/// constructed dialog is the one every instance reads and writes.
	/// </summary>
	private static FarPoint.Win.Spread.DrawingSpace.FontPicker picker = null;

	/// <summary>
	/// -1 means no size is known. GetValue then falls back to the default font size.
	/// </summary>
	float size = -1;
	const int dlgWidth = 320;
		
	
	/// <summary>
	/// Define a constructor with the initial font to select
	/// </summary>
	/// <param name="curFont">The font to select initially.</param>
	/// <param name="txtStr">The preview text.</param>
	public FontPickerDialog(System.Drawing.Font curFont, string txtStr)
	{
		SuspendLayout();

		picker = new FarPoint.Win.Spread.DrawingSpace.FontPicker(true);
		picker.SuspendLayout();
	
		Name = "richtextfontpicker";
		FormBorderStyle = FormBorderStyle.FixedDialog;
		StartPosition = FormStartPosition.CenterParent;
		this.Text = "Select font";
		MaximizeBox = false;
		MinimizeBox = false;
		buttonOk			= new System.Windows.Forms.Button();
		buttonCancel		= new System.Windows.Forms.Button();
			
		// picker
		picker.Name = "picker";
		picker.Dock = System.Windows.Forms.DockStyle.Top;
		picker.Top = 0;
		picker.SelectedFont = curFont;
		picker.TabIndex=0;
		if (curFont != null)
			this.size = curFont.Size;
		picker.TextString = txtStr;
		picker.previewText.ReadOnly=true;
		picker.previewText.TabStop=false;
		picker.previewText.SelectionStart=0;
		picker.previewText.SelectionLength=0;
		// The size box is filled only when a starting font gave a size.
		if (this.size != -1)
			picker.sizeTextBox.Text = this.size.ToString();

		// OK Button
		buttonOk.Name = "BtnOk";
		buttonOk.Text = "OK";
		// Width here is the form's width before ClientSize is assigned below, so the buttons are
		// centred on that earlier width.
		buttonOk.Location = new Point(this.Width/2 - 60 - 10, 220);
		buttonOk.Size = new Size(60, 22);
		buttonOk.TabIndex = 2;
		buttonOk.DialogResult = DialogResult.OK;
		
		// Cancel Button
		buttonCancel.Name = "BtnCancel";
		buttonCancel.Text = "Cancel";
		buttonCancel.Location = new Point(this.Width/2 + 10, 220);
		buttonCancel.Size = new Size(60, 22);
		buttonCancel.TabIndex = 3;
		buttonCancel.DialogResult = DialogResult.Cancel;
		
		this.Controls.Add(buttonOk);
		this.Controls.Add(buttonCancel);
		this.Controls.Add(picker);

		this.AcceptButton = buttonOk;
		this.CancelButton = buttonCancel;

		// The scale dimensions are set before ClientSize, so the 320 by 260 layout is given at 96
		// DPI and scales with the display.
		this.AutoScaleDimensions = new System.Drawing.SizeF(96f,96f);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
		this.ClientSize = new System.Drawing.Size(dlgWidth, 260);

		buttonOk.Click+= new EventHandler(OkClicked);
		buttonCancel.Click+= new EventHandler(CancelClicked);
		picker.ResumeLayout(false);
		
		this.ResumeLayout(false);
	}

	/// <summary>
	/// Loads rich text into the picker
	/// </summary>
	/// <param name="txtStr">The rich text to load.</param>
	public void LoadRtf(string txtStr)
	{
		picker.SetRtf(txtStr);
	}

	private void OkClicked(object sender, EventArgs e)
	{
		// OK reports ValueChanged before CloseUp, then closes with an OK result. Cancel reports
		// only CloseUp.
		if (valueChanged != null)
		{
			valueChanged(this, System.EventArgs.Empty);
		}
		if (closeUp != null)
		{
			closeUp(this, System.EventArgs.Empty);
		}
		this.DialogResult = DialogResult.OK;
		Close();
	}

	private void CancelClicked(object sender, EventArgs e)
	{
		if (closeUp != null)
		{
			closeUp(this, System.EventArgs.Empty);
		}
		this.DialogResult = DialogResult.Cancel;
		Close();
	}

	/// <summary>
	/// Gets the control that hosts the sub-editor.
	/// </summary>
	public System.Windows.Forms.Control GetSubEditorControl() {
		return this;
	}

	/// <summary>
	/// Gets the value of the sub-editor.
	/// </summary>
	public object GetValue() {
		float res;
			
		try
		{
			// Text that cannot be converted drops into the catch block. A converted value of zero
			// or less falls back to the default font size.
			res = System.Convert.ToSingle(picker.sizeTextBox.Text);
			if (res <= 0)
			{
				res = System.Windows.Forms.Control.DefaultFont.Size;
			}
			else
			{
				res = System.Math.Abs(res);
			}
		}
		catch
		{
			// If the text is unreadable, the last known size is used. If no size is known, the
			// default font size is used.
			if (this.size == -1)
			{
				res = System.Windows.Forms.Control.DefaultFont.Size;
			}
			else
			{
				res = this.size;
			}
		}

		// The name and style come from the picker, and the size comes from the resolved value. A
		// new Font is built on every call.
		Font newfnt = new System.Drawing.Font(picker.SelectedFont.Name, res, picker.SelectedFont.Style);
			
		return newfnt;
	}

	/// <summary>
	/// Sets the sub-editor value.
	/// </summary>
	public void SetValue(object val) {
		// Null and non-Font values leave the picker unchanged. A Font also updates the stored
		// fallback size and the size box.
		if (val != null)
		{
			if (val is System.Drawing.Font)
			{
				picker.SelectedFont = (Font)val;
				this.size = ((Font)val).Size;
				picker.sizeTextBox.Text = this.size.ToString();
			}

		}
	}
		
	public FarPoint.Win.Spread.DrawingSpace.FontPicker FontPicker {
		get { return picker;}
		set {}
	}

	public Point GetLocation(System.Drawing.Rectangle selectionRectangle)
	{
		return new Point(selectionRectangle.X, selectionRectangle.Y+selectionRectangle.Height);
	}

	public Size GetPreferredSize()
	{
		// A fixed size is used, independent of the form's own ClientSize.
		return new Size (350, 280);
	}
}
#endregion
