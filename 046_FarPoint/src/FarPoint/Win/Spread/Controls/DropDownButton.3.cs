namespace FarPoint.Win.Spread.Controls
{
	using System;
	using System.Windows.Forms;
	using System.ComponentModel;
	using System.Windows.Forms.VisualStyles;
	using System.Drawing;
	using System.Threading;

	/// <summary>
	/// A control similar to a combo box button, but shows a drop down when clicked
	/// </summary>
	[ToolboxItem(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class DropDownButton : Control
	{
		/// <summary>
		/// Zero means not measured; the height is cached on first use, so later Font or Padding
		/// changes are not picked up.
		/// </summary>
		int _calcHeight = 0;
		bool _dropDownHoverState;
		bool _showFocusCuesOnDropDown;
		ToolStripDropDown _dropDown;
		bool _dropDownOnButton;
		bool _dropDownState;
		PaintEventHandler _paintValue = null;
		EventHandler _dropDownShowing = null;
		object _value = null;

		internal DropDownButton()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint
				| ControlStyles.OptimizedDoubleBuffer
				| ControlStyles.UserMouse
				| ControlStyles.UserPaint
				| ControlStyles.Selectable,
				true);
		}

		int CalcHeight
		{
			get
			{
				if (_calcHeight == 0)
				{
					// so we don't have to calculate this everytime we call the property
					Size size = TextRenderer.MeasureText("j^", this.Font, new Size(32767, (int)(this.FontHeight*1.25)), TextFormatFlags.SingleLine);
					// Text height plus eight system border heights plus vertical padding, e.g. 15
					// + 8*1 + 0 = 23 pixels.
					_calcHeight = size.Height + 8 * SystemInformation.BorderSize.Height + this.Padding.Size.Height;
				}

				return _calcHeight;
			}
		}

		protected override Size DefaultSize =>
            new Size(0, CalcHeight);

		/// <summary>
		/// gets whether or not focus cues will be drawn on the drop down button
		/// </summary>
		public bool ShowFocusCuesOnDropDown
		{
			get
			{
				// Only the themed renderer draws these cues, so this is false without visual
				// styles.
				return _showFocusCuesOnDropDown && Application.RenderWithVisualStyles;
			}
			set
			{
				_showFocusCuesOnDropDown = value;
			}
		}

		/// <summary>
		/// get or sets whether the drop down is invoked on any mouse down on the control
		/// or only when the button is clicked.
		/// </summary>
		public bool DropDownOnButton
		{
			get => _dropDownOnButton;
            set => _dropDownOnButton = value;
		}

		bool DropDownState
		{ 
			get
			{
				return _dropDownState;
			}

			set
			{
			    _dropDownState = value;
			}
		}
		/// <summary>
		/// Callback event to draw on in the value display (non-button) portion of the control
		/// </summary>
		public event PaintEventHandler PaintValue
		{
			// Compare-exchange loop: retries until no other thread changed the delegate between
			// read and swap.
			add
			{
				PaintEventHandler handler = this._paintValue;
				PaintEventHandler handler2;
				do
				{
					handler2 = handler;
					PaintEventHandler handler3 = (PaintEventHandler)Delegate.Combine(handler2, value);
					handler = Interlocked.CompareExchange<PaintEventHandler>(ref this._paintValue, handler3, handler2);
				}
				while (handler != handler2);
			}
			remove
			{
				PaintEventHandler handler = this._paintValue;
				PaintEventHandler handler2;
				do
				{
					handler2 = handler;
					PaintEventHandler handler3 = (PaintEventHandler)Delegate.Remove(handler2, value);
					handler = Interlocked.CompareExchange<PaintEventHandler>(ref this._paintValue, handler3, handler2);
				}
				while (handler != handler2);
			}
		}

		/// <summary>
		/// Notification that the drop down is about to be show
		/// </summary>
		public event EventHandler DropDownShowing
		{
			// Same lock-free add and remove pattern as PaintValue.
			add
			{
				EventHandler handler = this._dropDownShowing;
				EventHandler handler2;
				do
				{
					handler2 = handler;
					EventHandler handler3 = (EventHandler)Delegate.Combine(handler2, value);
					handler = Interlocked.CompareExchange<EventHandler>(ref this._dropDownShowing, handler3, handler2);
				}
				while (handler != handler2);
			}
			remove
			{
				EventHandler handler = this._dropDownShowing;
				EventHandler handler2;
				do
				{
					handler2 = handler;
					EventHandler handler3 = (EventHandler)Delegate.Remove(handler2, value);
					handler = Interlocked.CompareExchange<EventHandler>(ref this._dropDownShowing, handler3, handler2);
				}
				while (handler != handler2);
			}
		}

		/// <summary>
		/// get or set the value of the DropDownButton
		/// </summary>
		public object Value
		{
			get
			{
				return _value;
			}
			set
			{
				_value = value;
			}
		}

		/// <summary>
		/// Function to create the drop down when needed.  Override this, and return your own instance
		/// if you wish to have a drop down other than the default ContextMenuStripEx
		/// </summary>
		/// <returns>
		/// the drop down to use.  Can not be null.
		/// </returns>
		protected virtual ToolStripDropDown CreateDropDown()
		{
			return new ContextMenuStripEx();
		}

		/// <summary>
		/// get the ToolStripDropDown child that we use to display the drop down
		/// </summary>
		public ToolStripDropDown DropDown
		{
			get
			{
				// Created lazily on first access; until then clicks are ignored and ShowDropDown
				// must not be called.
				if (_dropDown == null)
				{
					var dd = CreateDropDown();
					if (dd is ToolStripDropDownMenu)
					{
						ToolStripDropDownMenu ddm = (ToolStripDropDownMenu)dd;
						ddm.ShowCheckMargin = false;
						ddm.ShowImageMargin = false;
					}
					_dropDown = dd;
					_dropDown.Renderer = SpreadMenuRenderer.DefaultInstance;
					_dropDown.Closing += delegate(object sender, ToolStripDropDownClosingEventArgs e)
						{
							switch (e.CloseReason)
							{
							// A click on this control while open is left to OnMouseDown, so
							// closing is cancelled to avoid closing and reopening at once.
							case ToolStripDropDownCloseReason.AppClicked:
								{
									Point clientPoint = this.PointToClient(Control.MousePosition);
									if ((clientPoint.X >= 0) && (clientPoint.X < this.Width) && (clientPoint.Y >= 0) && (clientPoint.Y < this.Height))
									{
											e.Cancel = true;
									}
									break;
								}
							}
							if (!e.Cancel)
							{
								this.Invalidate();
							}
						};
					_dropDown.Closed += delegate
						{
							// Cleared after any close so the next click or Down key can open the
							// menu again.
							this.DropDownState = false;
						};
				}
				return _dropDown;
			}
		}

		/// <summary>
		/// raises the mouse entered event
		/// </summary>
		/// <param name="e">Event args to the mouse entered event</param>
		protected override void OnMouseEnter(EventArgs e)
		{
			_dropDownHoverState = true;
			Invalidate();
			base.OnMouseEnter(e);
		}

		/// <summary>
		/// raises the mouse leave event
		/// </summary>
		/// <param name="e">Event args to the mouse leave event.</param>
		protected override void OnMouseLeave(EventArgs e)
		{
			_dropDownHoverState = false;
			Invalidate();
			base.OnMouseLeave(e);
		}

		/// <summary>
		/// raises the mouse down event
		/// </summary>
		/// <param name="e">Event args to the mouse down event</param>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (_dropDown != null)
			{
				// A click while open closes the menu instead of reopening it.
				if (DropDownState)
				{
					_dropDown.Close();
				}
				else
				{
					if (DropDownOnButton)
					{
						var buttonRect = GetDropDownButtonBounds(ClientRectangle);
						if (!buttonRect.Contains(e.X, e.Y))
						{
							return;
						}
					}
					ShowDropDown();
				}
			}
		}

		/// <summary>
		/// Make sure that the drop down is shown
		/// </summary>
		public void ShowDropDown()
		{
			_dropDownShowing?.Invoke(this, EventArgs.Empty);
            // Uses _dropDown without a null check, so DropDown must have been read first; the menu
            // opens right below the control.
            _dropDown.Show(this, new Point(0, this.Height));
			_dropDown.Focus();
			DropDownState = true;
			Invalidate();
		}

		/// <summary>
		/// process the down key to show the drop down
		/// </summary>
		/// <param name="msg">the original message</param>
		/// <param name="keyData">the data for the key that was pressed</param>
		/// <returns>if we processed this key - normally false</returns>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// Low 16 bits are the key code, bits 16 to 18 the modifiers; Down opens the menu
			// unless Alt or Alt+Shift is held.
			if (_dropDown != null && ((Keys)(((int)keyData) & 0xFFFF)) == Keys.Down && ((Keys)((int)keyData & 0x70000)) != Keys.Alt && ((Keys)((int)keyData & 0x70000)) != (Keys.Alt | Keys.Shift))
			{
				ShowDropDown();
			}
			// The key always reaches the base too, so the return reflects only the base result.
			bool ret = base.ProcessCmdKey(ref msg, keyData);
			return ret;
		}

		Rectangle GetDropDownButtonBounds(Rectangle r)
		{
			// Button is one scroll bar wide, inset one pixel from the right, top and bottom; e.g.
			// width 100 and scroll bar 17 give X = 82.
			int buttonSize = SystemInformation.VerticalScrollBarWidth;
			int y = r.Y + 1;
			int height = r.Height - 2;

			return new Rectangle(r.Right - buttonSize - 1, y, buttonSize, height);
		}

		/// <summary>
		/// raises the paint event
		/// </summary>
		/// <param name="e">Event arguments to OnPaint method</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			var g = e.Graphics;
			var r = ClientRectangle;
			int y = r.Y + 1;
			int height = r.Height - 2;
			int x = r.X + 1;

			var dropDownButtonRect = GetDropDownButtonBounds(r);
			var valueRect = new Rectangle(x, y, dropDownButtonRect.X - x, height);

			if (Application.RenderWithVisualStyles)
			{
				#region With theme support
				ComboBoxState state;
				if (DropDownState)
				{
					state = ComboBoxState.Pressed;
				}
				else if (_dropDownHoverState || (this.ShowFocusCuesOnDropDown && this.ShowFocusCues))
				{
					state = ComboBoxState.Hot;
				}
				else
				{
					state = ComboBoxState.Normal;
				}
				// Frame, then value, then button, so the button covers any overflow from the
				// value.
				TextBoxRenderer.DrawTextBox(g, r, TextBoxState.Normal);
				this.OnPaintValue(g, valueRect);
				ComboBoxRenderer.DrawDropDownButton(g, dropDownButtonRect, state);
				#endregion With theme support
			}
			else
			{
				#region Without theme support

				ButtonState bstate = DropDownState ? ButtonState.Pushed : ButtonState.Normal;

				g.FillRectangle(SystemBrushes.Window, r);
				ControlPaint.DrawBorder(g, r, SystemColors.ActiveBorder, ButtonBorderStyle.Solid);
				this.OnPaintValue(g, valueRect);
				ControlPaint.DrawComboButton(g, dropDownButtonRect, bstate | ButtonState.Flat);

				#endregion Without theme support
			}
			// No dotted rectangle on the value when focus cues are shown on the button instead.
			if (this.ContainsFocus && ShouldDrawValueFocusRect)
			{
				valueRect.Inflate(-1, -1);
				ControlPaint.DrawFocusRectangle(g, valueRect);
			}
		}

		bool ShouldDrawValueFocusRect
		{
            get => ShowFocusCues && !ShowFocusCuesOnDropDown;
		}

		/// <summary>
		/// raises the got focus event
		/// </summary>
		/// <param name="e">Event arguments to OnGotFocus method</param>
		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);

			if (ShouldDrawValueFocusRect)
			{
				Invalidate();
			}
		}

		/// <summary>
		/// raises the lost focus event
		/// </summary>
		/// <param name="e">Event arguments to OnLostFocus method</param>
		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);

			if (this.ShouldDrawValueFocusRect)
			{
				Invalidate();
			}
		}

		/// <summary>
		/// generate the text to used to represent the value of
		/// the DropDownButton, the default implementation just
		/// calls ToString on the Value
		/// </summary>
		/// <returns>the value text, should not be null</returns>
		protected virtual string GetValueText()
		{
			if (Value != null)
			{
				return Value.ToString();
			}
			return "";
		}

		/// <summary>
		/// routine to raise the paint event and do
		/// appropriate clipping around the painting
		/// operation
		/// </summary>
		/// <param name="g">the graphics for the control</param>
		/// <param name="rect">the rectangle for the value rectangle, not including
		/// the drop down button region</param>
		protected virtual void OnPaintValue(Graphics g, Rectangle rect)
		{
			if (_paintValue != null)
			{
				// Clip narrowed to the value area for the handler, then restored so the button and
				// frame stay untouched.
				Region saveClip = g.Clip;
				g.IntersectClip(rect);
				_paintValue(this, new PaintEventArgs(g, rect));
				g.Clip = saveClip;
			}
			else
			{
				var valueText = GetValueText();
				if (!string.IsNullOrEmpty(valueText))
				{
					TextRenderer.DrawText(g, valueText, this.Font, rect, this.ForeColor, TextFormatFlags.HidePrefix | TextFormatFlags.SingleLine| TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter);
				}
			}
		}
	}
}
