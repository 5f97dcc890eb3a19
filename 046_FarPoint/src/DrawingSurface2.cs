/*
 * A scrollable WinForms control that shows one PSObject inside a PSContainer, which it sizes,
 * paints and forwards mouse input to. SetContainedObject replaces the container's contents, hooks
 * the object to this control and grows the scroll area through EnsureScrollableSize. ResetContent
 * empties the container, turns scrolling off and shrinks the container back to the client area.
 * OnPaint shifts the Graphics by the scroll offset so the container draws in its own coordinates,
 * and Dispose unhooks the container from the control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.Design;

internal class DrawingSurface2: UserControl
{
	#region member variables

	PSContainer _psContainer;
	
	#endregion // member variables

	#region constructor/destructor

	public DrawingSurface2()
	{
		_psContainer = new PSContainer();
		_psContainer.SetBounds(this.ClientRectangle);
		_psContainer.BackColor = Color.Transparent;

		_psContainer.SetMouseHost(this, true, true);
		_psContainer.AttachOwner(this, true, true);
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			_psContainer.SetMouseHost(null, false, true);
			_psContainer.AttachOwner(null, true, true);
		}
		base.Dispose(disposing);
	}
	#endregion // constructor/destructor

	internal virtual void EnsureScrollableSize(int width, int height)
	{
		// The container only ever grows here; a smaller request leaves its size and scrolling
		// unchanged.
		if (width > _psContainer.Width || height > _psContainer.Height)
		{
			this.AutoScroll = true;
			// Each side is the larger of the control size and the request, plus the control's own
			// offset. For example, Width 200, Left 10 and a requested width of 300 give a
			// container width of 310.
			this._psContainer.Size = new Size(Math.Max(Width, width) + Left, Math.Max(Height, height) + Top);
			// Making the minimum scroll size equal to the container size makes scrollbars appear
			// whenever the container is bigger than the client area.
			AutoScrollMinSize = _psContainer.Size;
		}
	}
	

	// Set the object to be displayed
	public virtual void SetContainedObject(PSObject obj)
	{
        if (_psContainer != null)
        {
            _psContainer.ContainedObjects.Clear();
            obj.PropertyChanged += new PropertyChangedEventHandler(OnContainedObjectPropertyChanged);
            _psContainer.ContainedObjects.Add(obj, true);
        }   
		obj.SetMouseHost(this, true, true);
		obj.AttachOwner(this, true, true);

		EnsureScrollableSize(obj.Width, obj.Height);
	}

	public virtual void ResetContent()
	{
        if (_psContainer != null)
        {
            _psContainer.ContainedObjects.Clear();
        }
        this.AutoScroll = false;
        // Once scrolling is off, the container is reset to the visible client rectangle.
        _psContainer.SetBounds(this.ClientRectangle);
	}

	public override Color BackColor
	{
		get
		{
			return base.BackColor;
		}
		set
		{
			base.BackColor = value;
			// This keeps the container's background matching the control, replacing the
			// Transparent value set in the constructor.
			_psContainer.BackColor = value;
		}
	}

	private void OnContainedObjectPropertyChanged(object sender, PropertyChangedEventArgs e)
	{
	}

	protected override void OnPaint(PaintEventArgs e)
	{
        if (_psContainer != null)
        {
            int x = this.AutoScrollPosition.X;
            int y = this.AutoScrollPosition.Y;
            // AutoScrollPosition is zero or negative, so negating it gives the visible region in
            // container coordinates. For example, after scrolling 50 pixels down, y is -50 and the
            // clip starts at 50.
            Rectangle paintClip = new Rectangle(-x, -y, Width, Height);
          
            int dx = 0;
            int dy = 0;

            // The transform is saved and restored so the scroll translation does not carry over
            // into later painting on the same Graphics.
            System.Drawing.Drawing2D.GraphicsState oldState = e.Graphics.Save();

            e.Graphics.TranslateTransform(x - dx, y - dy);

            _psContainer.OnPaintBackground(e.Graphics, paintClip);
            _psContainer.OnPaint(e.Graphics, paintClip);

            e.Graphics.Restore(oldState); 
        }
	}

	protected override void OnSizeChanged(EventArgs e)
	{
        base.OnSizeChanged(e);
        // The container follows the client area only while it is empty; once it has content, its
        // size comes from EnsureScrollableSize.
        if (_psContainer.ContainedObjects.Count == 0)
        {
            _psContainer.SetBounds(this.ClientRectangle);
        }
	}
}
