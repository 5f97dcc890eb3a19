/*
 * Draws a combo-box-like control: a value area showing Value's text, or whatever PaintValue
 * handlers draw, beside a drop-down arrow button, and opens a ToolStripDropDown below itself on
 * mouse down or the Down key. The DropDown getter creates that drop down lazily and hooks its
 * Closing and Closed events; until it has been read, mouse and key input open nothing.
 * DropDownState is set by ShowDropDown and cleared by Closed, and it drives both the toggle in
 * OnMouseDown and the pressed look in OnPaint.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace FarPoint.Win.Spread.Controls
{
	/// <summary>
	/// A control similar to a combo box button, but shows a drop down when clicked
	/// </summary>
	[ToolboxItem(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class DropDownButton : Control
	{
		private int _calcHeight = 0;
		/// <summary>
		/// True while the mouse is over the control; only the themed paint path reads it, to draw
		/// the arrow hot.
		/// </summary>
		private bool _hoverState;
		private bool _showFocusCuesOnDropDown;
		private ToolStripDropDown _dropDown;
		private bool _dropDownOnButton;
		private bool _dropDownState;
		private PaintEventHandler _paintValue;
		private EventHandler _dropDownShowing;
		private object _value;

		internal DropDownButton()
		{
			base.SetStyle(ControlStyles.Selectable | ControlStyles.UserMouse
				| ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
		}

		private int CalcHeight
		{
			get
			{
				// Zero marks the height as not yet measured; the first result is cached and
				// reused.
				if (_calcHeight == 0)
				{
					// so we don't have to calculate this everytime we call the property
					Size size = TextRenderer.MeasureText("j^", Font, new Size(32767, (int)(FontHeight * 1.25)), TextFormatFlags.SingleLine);
					// Example: a measured text height of 15, BorderSize.Height 1 and no padding
					// give 15 + 8 + 0 = 23 pixels.
					_calcHeight = size.Height + SystemInformation.BorderSize.Height * 8 + base.Padding.Size.Height;
				}

				return _calcHeight;
			}
		}

		protected override Size DefaultSize => new Size(0, CalcHeight);

		public bool ShowFocusCuesOnDropDown
		{
			get
			{
				// Without visual styles this is always false, so ShouldDrawValueFocusRect falls
				// back to the value-area focus rectangle.
				return _showFocusCuesOnDropDown && Application.RenderWithVisualStyles;
			}
			set
			{
				_showFocusCuesOnDropDown = value;
			}
		}

		public bool DropDownOnButton
		{
			get => _dropDownOnButton;
			set => _dropDownOnButton = value;
		}

		/// <summary>
		/// True from ShowDropDown until the drop down's Closed event fires.
		/// </summary>
		private bool DropDownState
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
		public event PaintEventHandler PaintValue
		{
			add
			{
				// Lock-free add: the new handler is combined with the current list and published
				// with CompareExchange, retrying if another thread changed the field in between,
				// so no concurrent subscription is lost.
				PaintEventHandler paintEventHandler = _paintValue;
				PaintEventHandler paintEventHandler2;
				do
				{
					paintEventHandler2 = paintEventHandler;
					PaintEventHandler value2 = (PaintEventHandler)Delegate.Combine(paintEventHandler2, value);
					paintEventHandler = Interlocked.CompareExchange(ref _paintValue, value2, paintEventHandler2);
				}
				while ((object)paintEventHandler != paintEventHandler2);
			}
			remove
			{
				// Same retry loop as add; removing a handler that was never added leaves the list
				// unchanged.
				PaintEventHandler paintEventHandler = _paintValue;
				PaintEventHandler paintEventHandler2;
				do
				{
					paintEventHandler2 = paintEventHandler;
					PaintEventHandler value2 = (PaintEventHandler)Delegate.Remove(paintEventHandler2, value);
					paintEventHandler = Interlocked.CompareExchange(ref _paintValue, value2, paintEventHandler2);
				}
				while ((object)paintEventHandler != paintEventHandler2);
			}
		}

		public event EventHandler DropDownShowing
		{
			add
			{
				EventHandler eventHandler = _dropDownShowing;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange(ref _dropDownShowing, value2, eventHandler2);
				}
				while ((object)eventHandler != eventHandler2);
			}
			remove
			{
				EventHandler eventHandler = _dropDownShowing;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange(ref _dropDownShowing, value2, eventHandler2);
				}
				while ((object)eventHandler != eventHandler2);
			}
		}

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

		protected virtual ToolStripDropDown CreateDropDown()
		{
			return new ContextMenuStripEx();
		}

		public ToolStripDropDown DropDown
		{
			get
			{
				// Built on the first read only, so later reads return the same instance and its
				// handlers are attached once.
				if (_dropDown == null)
				{
					ToolStripDropDown toolStripDropDown = CreateDropDown();
					if (toolStripDropDown is ToolStripDropDownMenu toolStripDropDownMenu)
					{
						toolStripDropDownMenu.ShowCheckMargin = false;
						toolStripDropDownMenu.ShowImageMargin = false;
					}
					_dropDown = toolStripDropDown;
					_dropDown.Renderer = SpreadMenuRenderer.DefaultInstance;
					_dropDown.Closing += delegate(object sender, ToolStripDropDownClosingEventArgs e)
						{
							Point point;
							switch (e.CloseReason)
							{
							// A click inside this control cancels the close. That leaves the click
							// to OnMouseDown, which sees DropDownState still true and closes the
							// drop down itself, rather than the close clearing the state and the
							// same click reopening it.
							case ToolStripDropDownCloseReason.AppClicked:
								point = PointToClient(Control.MousePosition);
								if (point.X >= 0 && point.X < base.Width && point.Y >= 0 && point.Y < base.Height)
								{
									e.Cancel = true;
								}
								break;
							}
							if (!e.Cancel)
							{
								Invalidate();
							}
						};
					// Cleared after a close for any reason, so the next mouse down or Down key
					// opens the drop down again.
					_dropDown.Closed += delegate
					{
						DropDownState = false;
					};
				}
				return _dropDown;
			}
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			_hoverState = true;
			Invalidate();
			base.OnMouseEnter(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			_hoverState = false;
			Invalidate();
			base.OnMouseLeave(e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			// Clicks do nothing until the DropDown getter has created the drop down.
			if (_dropDown == null)
			{
				return;
			}
			if (DropDownState)
			{
				_dropDown.Close();
				return;
			}
			// With DropDownOnButton set, clicks in the value area are ignored and only the arrow
			// bounds open the drop down.
			if (DropDownOnButton)
			{
				Rectangle dropDownButtonBounds = GetDropDownButtonBounds(base.ClientRectangle);
				if (!dropDownButtonBounds.Contains(e.X, e.Y))
				{
					return;
				}
			}
			ShowDropDown();
		}

		public void ShowDropDown()
		{
			// Handlers run before Show, so they can change the items first. Expects _dropDown to
			// exist, that is, DropDown must have been read.
			_dropDownShowing?.Invoke(this, EventArgs.Empty);
			_dropDown.Show(this, new Point(0, base.Height));
			_dropDown.Focus();
			DropDownState = true;
			Invalidate();
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// Splits keyData into the key code and the Shift, Control and Alt bits. Down,
			// Ctrl+Down and Shift+Down open the drop down, while Alt+Down (0x40000) and
			// Alt+Shift+Down (0x50000) do not; base processing still runs either way.
			Keys keys = (Keys)((int)keyData & 0xFFFF);
			Keys keys2 = (Keys)((int)keyData & 0x70000);
			if (_dropDown != null && keys == Keys.Down && keys2 != Keys.Alt && keys2 != (Keys.Alt | Keys.Shift))
			{
				ShowDropDown();
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		/// <summary>
		/// Makes the arrow button as wide as a vertical scroll bar, inset 1 pixel at the top,
		/// bottom and right. Example: a 120x23 client area with a 17-pixel scroll bar width gives x
		/// 102, y 1, width 17, height 21, leaving a value area of 101 by 21.
		/// </summary>
		private Rectangle GetDropDownButtonBounds(Rectangle r)
		{
			int verticalScrollBarWidth = SystemInformation.VerticalScrollBarWidth;
			int y = r.Y + 1;
			int height = r.Height - 2;
			return new Rectangle(r.Right - verticalScrollBarWidth - 1, y, verticalScrollBarWidth, height);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics graphics = e.Graphics;
			Rectangle clientRectangle = base.ClientRectangle;
			int num = clientRectangle.Y + 1;
			int height = clientRectangle.Height - 2;
			int num2 = clientRectangle.X + 1;
			Rectangle dropDownButtonBounds = GetDropDownButtonBounds(clientRectangle);
			Rectangle contentRectangle = new Rectangle(num2, num, dropDownButtonBounds.X - num2, height);
			if (Application.RenderWithVisualStyles)
			{
				// Pressed wins over hot; hover, or focus cues drawn on the button, make it hot.
				ComboBoxState drawState;
				if (DropDownState)
				{
					drawState = ComboBoxState.Pressed;
				}
				else if (_hoverState || (ShowFocusCuesOnDropDown && base.ShowFocusCues))
				{
					drawState = ComboBoxState.Hot;
				}
				else
				{
					drawState = ComboBoxState.Normal;
				}
				TextBoxRenderer.DrawTextBox(graphics, clientRectangle, TextBoxState.Normal);
				OnPaintValue(graphics, contentRectangle);
				ComboBoxRenderer.DrawDropDownButton(graphics, dropDownButtonBounds, drawState);
			}
			else
			{
				ButtonState states = (DropDownState ? ButtonState.Pushed : ButtonState.Normal);
				graphics.FillRectangle(SystemBrushes.Window, clientRectangle);
				ControlPaint.DrawBorder(graphics, clientRectangle, SystemColors.ActiveBorder, ButtonBorderStyle.Solid);
				OnPaintValue(graphics, contentRectangle);
				ControlPaint.DrawComboButton(graphics, dropDownButtonBounds, states | ButtonState.Flat);
			}
			// The focus rectangle sits inside the value area, shrunk by 1 pixel on each side, and
			// only when focus cues are not moved to the button.
			if (base.ContainsFocus && ShouldDrawValueFocusRect)
			{
				contentRectangle.Inflate(-1, -1);
				ControlPaint.DrawFocusRectangle(graphics, contentRectangle);
			}
		}

		private bool ShouldDrawValueFocusRect
		{
			get
			{
				return base.ShowFocusCues && !ShowFocusCuesOnDropDown;
			}
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			// Repaints on focus changes only when the value-area focus rectangle is in use.
			if (ShouldDrawValueFocusRect)
			{
				Invalidate();
			}
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			if (ShouldDrawValueFocusRect)
			{
				Invalidate();
			}
		}

		protected virtual string GetValueText()
		{
			if (Value != null)
			{
				return Value.ToString();
			}
			// A null Value gives an empty string, for which OnPaintValue draws nothing.
			return "";
		}

		protected virtual void OnPaintValue(Graphics g, Rectangle rect)
		{
			// With no PaintValue handlers, the text from GetValueText is drawn centered on one
			// line, with & shown literally.
			if (_paintValue == null)
			{
				string valueText = GetValueText();
				if (!string.IsNullOrEmpty(valueText))
				{
					TextRenderer.DrawText(g, valueText, Font, rect, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.SingleLine | TextFormatFlags.HidePrefix | TextFormatFlags.VerticalCenter);
				}
				return;
			}
			// Clipping is limited to the value area so handlers cannot draw over the arrow button,
			// and the previous clip is restored afterwards.
			Region clip = g.Clip;
			g.IntersectClip(rect);
			_paintValue(this, new PaintEventArgs(g, rect));
			g.Clip = clip;
		}
	}
}
