/*
 * Holds one static FontDialog that every instance shares. Each constructor creates the dialog if
 * needed, then reapplies its options and initial font. Because of this, the most recently built
 * editor decides what the dialog starts with. GetValue and SetValue go through the dialog's Font.
 * OnFontOk raises ValueChanged and then CloseUp unless the dialog was cancelled. Placement matches
 * the file editor: the cell's top-left corner, sized to the screen's working area.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

/// <summary>
/// FontDialog editor
/// </summary>
[Serializable]
internal class FontCellEditor : Control, ISubEditor
{
	#region event
	/// <summary>
	/// value改变事件
	/// </summary>
	public event EventHandler ValueChanged;

	/// <summary>
	/// 关闭事件
	/// </summary>
	public event EventHandler CloseUp;
	#endregion
    

	[NonSerialized()]
	private static FontDialog m_fontdialog;

	public FontCellEditor(Font Font)
	{
		if(m_fontdialog == null)
		{
			m_fontdialog = new FontDialog();
		}
		// Options are set on every construction because an earlier editor may have left the shared
		// dialog in any state.
		m_fontdialog.ShowApply = false;
		m_fontdialog.ShowColor = false;
		m_fontdialog.FontMustExist = true;
		m_fontdialog.ShowHelp = false;
		m_fontdialog.Font = Font;  
    
	}

	public FontDialog FontDialog
	{

		get
		{
			return m_fontdialog;
		}
		set
		{ 
		}

	}
	internal virtual void OnFontOk (object sender, System.ComponentModel.CancelEventArgs e)
	{
		// A cancelled confirmation raises neither event.
		if(!e.Cancel)
		{
			if(ValueChanged != null)
			{
				ValueChanged(this, EventArgs.Empty);
			}
			if(CloseUp != null)
			{
				CloseUp(this,EventArgs.Empty);
			}
		}
	}

	#region ISubEditor
	public Control GetSubEditorControl()
	{
		return this;
	}
	public object GetValue()
	{
		return m_fontdialog.Font;
	}
	public void SetValue(object val)
	{
		// Null and non-Font values are ignored, leaving the dialog's current font unchanged.
		if( val != null && val is Font && m_fontdialog != null)
		{
			m_fontdialog.Font = (Font)val;
		}
	}
	#endregion

	public Point GetLocation(Rectangle rect)
	{
		Point p = new Point(0);
		Size size = GetPreferredSize();
		p.Y = rect.Y;
		p.X = rect.X;
		return p;
	}

	public Size GetPreferredSize()
	{
		// This is the working area of the screen that contains this control.
		return System.Windows.Forms.Screen.GetWorkingArea (this).Size;
	}
}
