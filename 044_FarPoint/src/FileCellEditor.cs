/*
 * Hosts one static OpenFileDialog that every instance shares. The constructor creates the dialog
 * the first time it runs. It then moves the dialog's FileOk subscription to the newest instance,
 * so only that editor reacts. An accepted file choice raises ValueChanged and then CloseUp on that
 * instance. The editor is anchored at the cell's top-left corner and asks for the full working
 * area of its screen.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using FarPoint.Win.Spread.CellType;

/// <summary>
/// OpenFileDialog editor
/// </summary>
[Serializable]
internal class FileCellEditor : Control, ISubEditor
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

	public FileCellEditor()
	{
		// The dialog is built only on first construction and reused afterwards.
		if(m_ofd == null)
		{
			m_ofd = new OpenFileDialog ();
		}
		// Removing the previous editor's handler before adding keeps only one editor subscribed.
		if(m_owner != null)
		{
			m_ofd.FileOk -= new System.ComponentModel.CancelEventHandler (m_owner.OnFileOk);
		}
		// Recording the newest instance lets the next constructor detach this one's handler.
		m_owner = this;
		m_ofd.FileOk += new System.ComponentModel.CancelEventHandler (this.OnFileOk);
	}

    public OpenFileDialog FileDialog
    {

        get
        {
            return m_ofd;
        }
        set
        { 
        }

    }
    internal virtual void OnFileOk (object sender, System.ComponentModel.CancelEventArgs e)
	{
		// A cancelled FileOk raises neither event.
		if(!e.Cancel )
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

	/// <summary>
	/// These are static, so they are shared by every FileCellEditor instance.
	/// </summary>
	private static OpenFileDialog m_ofd;
	private static FileCellEditor m_owner;
	#region ISubEditor
	public Control GetSubEditorControl()
	{
		return this;
	}

	public object GetValue()
	{
		return null;
	}

	public void SetValue(object val)
	{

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
		// This is the working area of the screen that contains this control, so taskbars are
		// excluded.
		return System.Windows.Forms.Screen.GetWorkingArea (this).Size;
	}
}
